/*
 * Holds an orbiting camera's state, with Target as the point looked at and OriginReference as the
 * offset from Target to the eye. UpdateRotations turns that offset and rebuilds Position from it.
 * UpdateView and UpdateProjection build the View and Projection matrices, and each then refreshes
 * the culling frustum.
 */
namespace Integrity.Camera
{
   using Integrity.Component;
   using Microsoft.Xna.Framework;
   public class CameraComponentDescription : DrawComponent3DDescription
   {
      public Vector3 Position;
      public Vector3 OriginReference;
      public Vector3 Target;
      public Vector3 UpVector;
      public Vector3 RightVector;
      public Vector3 FollowOffset;
      Matrix tempMatrix;
      public Matrix View;
      public Matrix Projection;
      public BoundingFrustum BoundingFrustrum;
      public CameraComponentDescription()
      {
         // Starts as an identity frustum until View and Projection are built and
         // UpdateBoundingFrustrum replaces its matrix.
         BoundingFrustrum = new BoundingFrustum(Matrix.Identity);
         FollowOffset = Vector3.Zero;
      }
      /// <summary>
      /// Angles are in radians and add to the current offset. yAngle tilts around RightVector
      /// first, then xAngle turns both the offset and RightVector around world Y, so the tilt axis
      /// follows the yaw. Example: offset (0,0,10), Target at the origin and xAngle of half pi give
      /// offset (10,0,0) and Position (10,0,0).
      /// </summary>
      public void UpdateRotations(float xAngle, float yAngle)
      {
         Matrix.CreateFromAxisAngle(ref RightVector, yAngle, out tempMatrix);
         Vector3.Transform(ref OriginReference, ref tempMatrix, out OriginReference);
         Matrix.CreateRotationY(xAngle, out tempMatrix);
         Vector3.Transform(ref RightVector, ref tempMatrix, out RightVector);
         Vector3.Transform(ref OriginReference, ref tempMatrix, out OriginReference);
         Position = OriginReference + Target;
         UpdateView();
      }
      public void UpdateView()
      {
         Matrix.CreateLookAt(ref Position,
                             ref Target,
                             ref UpVector,
                             out View);
         UpdateBoundingFrustrum();
      }
      public float FieldOfView{get;set;}
      public float AspectRatio{get;set;}
      public float NearPlainDistance{get;set;}
      public float FarPlainDistance{get;set;}
      public void UpdateProjection()
      {
         Matrix.CreatePerspectiveFieldOfView(FieldOfView,
                                             AspectRatio,
                                             NearPlainDistance,
                                             FarPlainDistance, out Projection);
         UpdateBoundingFrustrum();
      }
      public void UpdateBoundingFrustrum()
      {
         // Uses whichever of View or Projection is current, so both must be built before the
         // frustum is used for culling.
         BoundingFrustrum.Matrix = View * Projection;
      }
      public override void Copy(IntegrityDescription id)
      {
         base.Copy(id);
         CameraComponentDescription ccd = (CameraComponentDescription)id;
         Position = ccd.Position;
         OriginReference = ccd.OriginReference;
         Target = ccd.Target;
         UpVector = ccd.UpVector;
         RightVector = ccd.RightVector;
         FollowOffset = ccd.FollowOffset;
         View = ccd.View;
         FieldOfView = ccd.FieldOfView;
         AspectRatio = ccd.AspectRatio;
         NearPlainDistance = ccd.NearPlainDistance;
         FarPlainDistance = ccd.FarPlainDistance;
         Projection = ccd.Projection;
         // Assigned by reference, so both descriptions then hold the same frustum instance.
         BoundingFrustrum = ccd.BoundingFrustrum;
      }
   }
}
