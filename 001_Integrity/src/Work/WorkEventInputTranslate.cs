using System;
using Microsoft.Xna.Framework;
using LibNoise.Xna;
using Integrity.Utils;
using Integrity.Camera;

namespace Integrity.Work
{
    /// <summary>
    /// The purpose of this work event is the translate a model
    /// based upon the given input position and the camera
    /// description.
    /// </summary>
    public class WorkEventInputTranslate : WorkEventTransform
    {
        /// <summary>
        /// The position normalized on the device's axis (+/-1).
        /// </summary>
        public Vector2 InputPosition;

        /// <summary>
        /// Camera description to allow for proper translation.
        /// </summary>
        public CameraComponentDescription CameraDescription;

        /// <summary>
        /// How fast to move in units/second.
        /// </summary>
        public float Speed;

        /// <summary>
        /// The time elapsed since the last time step.
        /// </summary>
        public float ElapsedTime;

        /// <summary>
        /// The rotation is kept in a field and reused each step.
        /// </summary>
        private Matrix tempMatrix1;

        /// <summary>
        /// This holds the frame's offset so it can be taken back out if the base event fails.
        /// </summary>
        private Vector3 originReference;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public WorkEventInputTranslate()
        {
        }

        /// <summary>
        /// Compute the new translation based on the camera's
        /// right vector.
        /// </summary>
        /// <param name="yield">The yield event.</param>
        public override void Execute(Yield yield)
        {
            //Compute the new translation based on the right vector
            //and the input joystick position.

            originReference.X = InputPosition.X * Speed * ElapsedTime;
            // Stick X maps to world X, and stick Y maps to -Z, which is forward in XNA's
            // right-handed coordinates.
            originReference.Y = 0;
            originReference.Z = -InputPosition.Y * Speed * ElapsedTime;



            //Transform the input position onto the rotation of the camera.
            float angleY = (float)Math.Atan2(-CameraDescription.RightVector.Z,
                                            CameraDescription.RightVector.X);

            // The yaw comes from the camera's right vector, so pushing the stick forward moves the
            // model away from the camera.
            Matrix.CreateRotationY(angleY, out tempMatrix1);
            Vector3.Transform(ref originReference, ref tempMatrix1, out originReference);
            NewMatrix.Translation += originReference;

            //Let the base event clean up the work.
            base.Execute(yield);

            // If the base transform fails, the offset is undone and the matrix returns to where it
            // was before this step.
            if (!Success)
                NewMatrix.Translation -= originReference;
        }
    }
}
