using System;
using System.Linq;
using LibNoise.Xna;

namespace Integrity.Work
{
    /// <summary>
    /// This event exists such that Oscillation can be achieved by interpolating between
    /// 0 and PI.  We do not need to physically use our own production oscillator, so this
    /// work event basically generates a one-off interpolation based upon the current
    /// game time (not simulation time).
    /// </summary>
    public class WorkEventInterpolate : WorkEvent
    {
        /// <summary>
        /// The time this event was set into motion.
        /// </summary>
        public TimeSpan StartTime;

        /// <summary>
        /// The time to compute the new value.
        /// </summary>
        public TimeSpan GameTime;

        /// <summary>
        /// The value from which to interpolate.
        /// </summary>
        public float StartValue;

        /// <summary>
        /// The value to interpolate towards.
        /// </summary>
        public float EndValue;

        /// <summary>
        /// Function to call to set the new value.
        /// </summary>
        public SetFloat SetNewValue;

        /// <summary>
        /// The total time of the interpolation.
        /// </summary>
        public TimeSpan Duration;

        /// <summary>
        /// Calculate the new interpolated value.
        /// </summary>
        /// <param name="yield">Event information.</param>
        public override void Execute(Yield yield)
        {
            // Times are measured against the game clock rather than sim time.
            float timeF = (float)GameTime.TotalSeconds;
            float startF = (float)StartTime.TotalSeconds;
            float duration = (float)Duration.TotalSeconds;

            float elapsedTime = timeF - startF;
            // This reduces to elapsed / duration. Example: 1 s into a 4 s run gives 0.25. A zero
            // Duration gives a division by zero.
            float percentComplete = 1 - (duration - elapsedTime) / duration;

            // Only the upper bound is clamped, so a GameTime earlier than StartTime gives a
            // negative fraction.
            if (percentComplete > 1)
            {
                percentComplete = 1;
            }

            float diff = EndValue - StartValue;
            diff *= percentComplete;

            // The setter is called on every Execute, including after the value reaches EndValue.
            SetNewValue(StartValue + diff);

            base.Execute(yield);
        }
    }
}
