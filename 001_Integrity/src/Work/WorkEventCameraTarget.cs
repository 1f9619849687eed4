/*
 * Places a follow camera each frame. It rotates the camera's FollowOffset by the target's look
 * angles and lifts the result above the terrain height when a cluster service reports one. It then
 * aims the camera LookAtDistance units along the target's ray. The view and bounding frustum are
 * rebuilt afterwards from the new position and target.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using LibNoise.Xna;
using LTreesLibrary.Trees;
using LTreesLibrary.Trees.Wind;
using Integrity.Camera;
using Integrity.Cluster;
using Integrity.GameMap;
using Integrity.Utils;

namespace Integrity.Work
{
    public class WorkEventCameraTarget : WorkEvent 
    {
      public float LookAtDistance = 32.0f;
      public CameraComponentDescription Description;
      public IFollowable Target;
      public IClusterManagerService ClusterManagerService;
      public List<Type> TypeToIgnore;
      public Map Map;
      public MapComponent CollisionTestComponent;
      private WorkEventSensorGrid sensor = new WorkEventSensorGrid { Radius = 3 };
      private WorkEventLineOfSight lineOfSight = new WorkEventLineOfSight();

      private Matrix tempMatrix;
      private Matrix tempMatrix1;
      private Vector3 tempPos= new Vector3();
      private Vector3 newPositionOffset;
      private MapComponent targetComponent = new MapComponent();
      
      public WorkEventCameraTarget(){ }

      public override void Execute(Yield yield)
      {
        // Pitches about the camera's right vector by LookAtAngleY, then yaws about world Y by
        // LookAtAngleX; Multiply applies the first matrix before the second.
        Matrix.CreateFromAxisAngle(ref Description.RightVector, Target.LookAtAngleY, out tempMatrix);
        Matrix.CreateRotationY(Target.LookAtAngleX, out tempMatrix1);
        Matrix.Multiply(ref tempMatrix, ref tempMatrix1, out tempMatrix1);
        Vector3.Transform(ref Description.FollowOffset, ref tempMatrix1, out newPositionOffset);

        tempPos = Target.Ray.Position + newPositionOffset; 
		if (ClusterManagerService != null && ClusterManagerService.IsOnHeightmap(tempPos))
        {
          float height = ClusterManagerService.GetHeight(tempPos);
          if (height > tempPos.Y)
          {
            // Raises the offset so the camera ends 0.5 above the ground. Example: target Y 10,
            // offset Y -2 and height 9 give an offset of -0.5 and a camera Y of 9.5.
            newPositionOffset.Y += height - tempPos.Y + 0.5f;
            tempPos.Y = height;
          }
        }
        Description.Position = Target.Ray.Position + newPositionOffset;

        Vector3 pos = Target.Ray.Position;
        Vector3 pos2 = Target.Ray.Position + Target.Ray.Direction;
        // Ray.Direction is scaled by LookAtDistance, so the look point lies 32 units ahead only
        // when the direction has unit length.
        Description.Target.X = pos.X + LookAtDistance * (pos2.X - pos.X);
        Description.Target.Y = pos.Y + LookAtDistance * (pos2.Y - pos.Y);
        Description.Target.Z = pos.Z + LookAtDistance * (pos2.Z - pos.Z);

        Description.UpdateView();
        Description.UpdateBoundingFrustrum();
        
        base.Execute(yield);
      }
    }
}
