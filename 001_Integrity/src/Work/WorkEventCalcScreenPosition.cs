/*
 * A work event that projects a world point to 2D screen coordinates for a given viewport and
 * camera, and also measures the point's full and horizontal distance from the camera. Execute
 * copies the camera settings into a private description with its own near and far planes, rebuilds
 * the view and projection, projects the point, and sets the visibility flag before calling the
 * base Execute. Callers set WorldPosition, Viewport and CameraDescription before Execute runs and
 * read ScreenPosition, IsVisible and both distances afterwards.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Utils;
using Integrity.GameMap;
using Integrity.Camera;
using LibNoise.Xna;

namespace Integrity.Work
{
    public class WorkEventCalcScreenPosition
        : WorkEvent
    {
        public Vector3 WorldPosition;
        /// <summary>
        /// These near and far planes are used only for this projection, independent of the camera's
        /// own planes.
        /// </summary>
        public float FarPlain = 1000.0f;
        public float NearPlain = 0.01f;
        public Viewport Viewport;
        public CameraComponentDescription CameraDescription;
        public Vector2 ScreenPosition;
        public bool IsVisible = true;
        public float Distance;
        public float DistanceXZ;

        private Vector4 tempV4_1 = new Vector4();
        private Vector4 tempV4_2 = new Vector4();
        private Matrix tempMatrix_1 = new Matrix();
        private Matrix tempMatrix_2 = new Matrix();
        private Vector3 tempV3_1 = new Vector3();

        /// <summary>
        /// A private camera description, so changing planes and rebuilding matrices here never
        /// alters the caller's CameraDescription.
        /// </summary>
        private CameraComponentDescription cd = new CameraComponentDescription();

        public WorkEventCalcScreenPosition()            
        {
            ScreenPosition = new Vector2(0, 0);            
        }

        /// <summary>
        /// Projects the WorldPosition onto the screen. If the projected value
        /// has a Z value > 1 then no objects exists at the WorldPosition
        /// respecting the screen space.  W, Z and Y are coords in World Space
        /// </summary>
        /// <param name="yield"></param>
        public override void Execute(Yield yield)
        {            
            tempV4_1.X = WorldPosition.X;
            tempV4_1.Y = WorldPosition.Y;
            tempV4_1.Z = WorldPosition.Z;
            tempV4_1.W = 1;
            Matrix.CreateTranslation(ref WorldPosition, out tempMatrix_1);
            Matrix.Invert(ref tempMatrix_1, out tempMatrix_2);
            // Transforming the point by the inverse of its own translation moves it to the origin;
            // for example, (10, 2, 5) becomes (0, 0, 0).
            Vector4.Transform(ref tempV4_1, ref tempMatrix_2, out tempV4_2);
            tempV3_1.X = tempV4_2.X;
            tempV3_1.Y = tempV4_2.Y;
            tempV3_1.Z = tempV4_2.Z;

            cd.FieldOfView = CameraDescription.FieldOfView;
            cd.AspectRatio = CameraDescription.AspectRatio;
            cd.NearPlainDistance = NearPlain;
            cd.FarPlainDistance = FarPlain;
            cd.Position = CameraDescription.Position;
            cd.OriginReference = CameraDescription.OriginReference;
            cd.Target = CameraDescription.Target;
            cd.UpVector = CameraDescription.UpVector;
            cd.RightVector = CameraDescription.RightVector;

            //Ensure the View and Projection Matrices are up to date
            cd.UpdateView();
            cd.UpdateProjection();

            // Passing tempMatrix_1 as the world matrix moves the origin point back to
            // WorldPosition, so the result equals projecting WorldPosition directly.
            Vector3 projection = Viewport.Project(tempV3_1, cd.Projection, cd.View, tempMatrix_1);
            ScreenPosition.X = projection.X;
            ScreenPosition.Y = projection.Y;
            // Projected depth runs from 0 at the near plane to 1 at the far plane, so depth above
            // 1 means beyond the far plane; points off the sides of the screen are not checked
            // here.
            if (projection.Z > 1)
            {
                IsVisible = false;
            }
            else
            {
                IsVisible = true;
            }

            // Distance is the full 3D length, while DistanceXZ zeroes Y on copies; for example,
            // point (3, 10, 4) and camera (0, 0, 0) give 11.18 and 5.
            Distance = GeometryHelper.Distance(ref WorldPosition, ref CameraDescription.Position);
            Vector3 pos1 = WorldPosition;
            pos1.Y = 0;
            Vector3 pos2 = CameraDescription.Position;
            pos2.Y = 0;
            DistanceXZ = GeometryHelper.Distance(ref pos1, ref pos2);

            base.Execute(yield);
        }
    }
}
