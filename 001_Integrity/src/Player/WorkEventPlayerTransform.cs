using System;
using Microsoft.Xna.Framework;
using Integrity.GameMap;
using Integrity.Utils;
using Integrity.Work;
using LibNoise.Xna;

namespace Integrity.Player
{
    /// <summary>
    /// This work event performs the translation and rotation of a model, via a description, on the
    /// terrain.
    /// </summary>
    public class WorkEventPlayerTransform : WorkEventTransformTerrain, IFollowable
    {
        /// <summary>
        /// The input Right Joystick value (not the axis camera translation value).
        /// </summary>
        public Vector2 RightStick;

        /// <summary>
        /// The input Left Joystick value (not the axis camera translation value).
        /// </summary>
        public Vector2 LeftStick;

        /// <summary>
        /// The ray formed by the look at angle which is in turn used to compute the new rotation matrix.
        /// </summary>
        public Ray Ray
        {
            // Ray is a struct, so callers get a copy.
            get { return ray; }
        }

        private Ray ray;

        /// <summary>
        /// The current X angle to look at.
        /// </summary>
        public float LookAtAngleX
        {
            // This value is yaw in radians and starts at -90 degrees.
            get { return targetAngleX; }
        }

        /// <summary>
        /// The current Y angle to look at.
        /// </summary>
        public float LookAtAngleY
        {
            // This value is pitch in radians, clamped to about plus or minus 0.9.
            get { return targetAngleY; }
        }

        /// <summary>
        /// Read only'ish.
        /// </summary>
        public Matrix Rotation
        {
            // Rotation is a struct copy, so it cannot be changed through this property.
            get { return rotation; }
        }

        /// <summary>
        /// It can be assumed the world matrix will be set accordingly.
        /// </summary>
        public float ModelScale = 1.0f;

        /// <summary>
        /// This must be assigned before Execute, because its World is written on success.
        /// </summary>
        public MapComponentDescription ModelDescription;

        private float targetAngleX = MathHelper.ToRadians(-90.0f);
        private float targetAngleY;

        private Matrix rotation;

        private Vector3 originReference;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public WorkEventPlayerTransform() : base()
        {
        }

        /// <summary>
        /// We compute the new world matrix then determine if the
        /// world position is really valid in the height map.
        /// </summary>
        /// <param name="yield">Yield event to indicate when this
        /// event has completed.</param>
        public override void Execute(Yield yield)
        {
            MapComponentDescription workDescription = (MapComponentDescription)Component.DescriptionContainer.WorkDescription;

            //Compute the new translation based on the input.
            float maxMovementValue = 5.8f;
            // The turn rate is in degrees per second: 25 plus 30 times LookSensitivity. Example: a
            // sensitivity of 0.5 gives 40.
            float maxRotationValue = 25.0f + (30.0f * Screen.ScreenManager.Instance.GameDescription.LookSensitivity);
            // Stick deltas scale with the frame time, so the turn and movement speed does not
            // depend on frame rate.
            float elapsedTime = (float)Screen.ScreenManager.Instance.UpdateTime.ElapsedGameTime.TotalSeconds;

            //Compute the delta angle.
            float deltaXAngle = -PowerCurve(RightStick.X) * maxRotationValue * elapsedTime * 1.7f;
            float deltaYAngle = 0.0f;

            //Invert Y axis.
            if (!Screen.ScreenManager.Instance.GameDescription.InvertedYAxis)
            {
                // Without inversion, pushing up raises the pitch.
                deltaYAngle = PowerCurve(RightStick.Y) * maxRotationValue * elapsedTime;

            }
            else
            {
                deltaYAngle = -PowerCurve(RightStick.Y) * maxRotationValue * elapsedTime;
            }

            // Movement uses the rotation from the previous step, so it follows the facing set last
            // frame. Stick Y moves along local X, which is forward.
            originReference.X = LeftStick.Y * maxMovementValue * elapsedTime;
            originReference.Y = 0;
            originReference.Z = LeftStick.X * maxMovementValue * elapsedTime;

            Vector3.Transform(ref originReference, ref rotation, out originReference);
            NewMatrix.Translation += originReference;

            //Let the inherited event clean itself up.
            base.Execute(yield);

            // The look angles change only if the move was accepted; otherwise the matrix goes back
            // to the work description's world.
            if (Success)
            {
                //Compute the new look at angle.
                ray.Position = NewMatrix.Translation;
                // The eye sits 1 unit above the model's position.
                ray.Position.Y += 1.0f;

                targetAngleY += MathHelper.ToRadians(deltaYAngle);

                // If this step would push the pitch past about 0.9 rad (roughly 52 degrees), the
                // step is undone.
                if (targetAngleY < -0.9 || targetAngleY > 0.9)
                {
                    targetAngleY -= MathHelper.ToRadians(deltaYAngle);
                }

                Matrix pitch;
                Matrix.CreateRotationZ(targetAngleY, out pitch);
                targetAngleX += MathHelper.ToRadians(deltaXAngle);

                //CreateRotationXY would be really handy, we must compute
                //a new rotation matrix based on the cumulation of rotation in each axis.
                Matrix.CreateRotationY(targetAngleX, out rotation);
                // Pitch comes before yaw so pitch rotates about the local Z axis before the
                // heading is applied.
                Matrix.Multiply(ref pitch, ref rotation, out rotation);

                Vector3 unitXVector = Vector3.UnitX;
                Vector3.Transform(ref unitXVector, ref rotation, out unitXVector);
                // Local +X, rotated, is the direction the player looks.
                ray.Direction = unitXVector;



                // The rotation is applied before the scale here; since the scale is uniform, the
                // order does not change the result.
                ModelDescription.World = rotation
                    * Matrix.CreateScale(ModelScale)
                    * Matrix.CreateTranslation(NewMatrix.Translation);
            }

            else
            {
                NewMatrix = workDescription.World;
            }
        }

        /// <summary>
        /// Applies a cubic response curve to a stick value, keeping its sign.
        /// </summary>
        /// <param name="value">Value to use in the camera logic.</param>
        /// <returns>Adjusted coefficient.</returns>
        private float PowerCurve(float value)
        {
            // Cubing keeps the sign and gives finer control near the centre. Example: 0.5 becomes
            // 0.125, while ±1 stays ±1.
            return  (float)(Math.Pow(Math.Abs(value),3) * Math.Sign(value));
        }
    }
}
