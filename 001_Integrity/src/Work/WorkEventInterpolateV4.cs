using System;
using Microsoft.Xna.Framework;

namespace Integrity.Work
{ 
    /// <summary>
    /// Work event that interpolates a Vector4 between a start and an end value
    /// </summary>
    public class WorkEventInterpolateV4 : WorkEvent
    {
        public TimeSpan StartTime;
        public TimeSpan GameTime;
        public Vector4 StartValue;
        public Vector4 EndValue;
        public SetV4 SetNewValue;
        public TimeSpan Duration;

        /// <summary>
        /// Interpolates each component from StartValue to EndValue by elapsed/Duration. Example:
        /// StartTime 2 s, GameTime 7 s and Duration 10 s give a curve of 0.5, so a start of 1 and
        /// an end of 5 yield 3.
        /// </summary>
        public override void Execute(LibNoise.Xna.Yield yield)
        {
            // Make sure that the game is actually within the range
            // as the GameTime total seconds may be greater than the available
            // amount of seconds for the "EndTime"
            float tgt = (float)GameTime.TotalSeconds;
            // A Duration of zero divides by zero below and gives a NaN or infinite curve.
            float tst = (float)StartTime.TotalSeconds;
            float td = (float)Duration.TotalSeconds;

            // Calculate the "curve" that we are going to at the given
            // time.  Example: If the the game time is contained somewhere between
            // the total seconds and we take 10 seconds to "curve" between 
            // the start and end states.  If the elapsed time is 5 seconds,
            // 5 / 10 = .5 or 50%.  We are in 50% of the way between the starting
            // state and end state for the interpolation.
            // So, gts - ts is the percentage of the complete time that has elapsed.
            float elapsedTime = tgt - tst;
            // This reduces algebraically to elapsedTime / td.
            float curve = 1 - ((td - elapsedTime) / td);

            // Clamped only at the top. A GameTime before StartTime gives a negative curve, which
            // extrapolates past StartValue.
            if (curve > 1)
            {
                curve = 1;
            }

            // Calculate our new 4D vector based on the curve we are currtently at.
            // example: If the starting value is 1, and the ending world position is 5
            // we are at 50% of the curve, so we should increase our values by that
            // small of a amount.
            //
            // Keep in mind that we use these small tweeks to update the 
            // camera's world position and orientation (euler angles) for
            // the "Set" Action to update the world matrix.
            Vector4 newValue = new Vector4();

            // X component of the Vector4
            float x = EndValue.X - StartValue.X;
            x = x * curve;
            newValue.X = StartValue.X + x;

            // Snaps to the end value when it is within 1e-6, so float rounding still lands exactly
            // on EndValue at the finish.
            if (Math.Abs(EndValue.X - newValue.X) < .000001f)
            {
                newValue.X = EndValue.X;
            }

            // Y component of the Vector4
            float y = EndValue.Y - StartValue.Y;
            y = y * curve;
            newValue.Y = StartValue.Y + y;

            if (Math.Abs(EndValue.Y - newValue.Y) < .000001f)
            {
                newValue.Y = EndValue.Y;
            }

            // Z component of the Vector4
            float z = EndValue.Z - StartValue.Z;
            z = z * curve;
            newValue.Z = StartValue.Z + z;

            if (Math.Abs(EndValue.Z - newValue.Z) < .000001f)
            {
                newValue.Z = EndValue.Z;
            }

            // W component of the Vector4
            float w = EndValue.W - StartValue.W;
            w = w * curve;
            newValue.W = StartValue.W + w;

            if (Math.Abs(EndValue.W - newValue.W) < .000001f)
            {
                newValue.W = EndValue.W;
            }
        
            // Finally...Invoke the action to update the field attached
            // to the camera world matrix with our newly calculated vector
            // information.
            SetNewValue(ref newValue);

            // The new value is applied through SetNewValue before the base Execute runs.
            base.Execute(yield);
        }
    }
}
