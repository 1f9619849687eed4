using System;
using LibNoise.Xna;

namespace Integrity.Work
{
    /// <summary>
    /// The thread will wait a period to complete this work event
    /// </summary>
    public class WorkEventSleep
        : WorkEvent, IComparable<WorkEventSleep>
    {
        /// <summary>
        /// Sleep time in seconds
        /// </summary>
        public double SleepTime;
        
        /// <summary>
        /// In seconds
        /// </summary>
        public double AwakeTime;

        public WorkEventSleep()
            : base()
        {
        }

        public void CalculateAwakeTime(double startTime)
        {
            // Example: startTime 10.0 with SleepTime 2.5 gives AwakeTime 12.5.
            AwakeTime = startTime + SleepTime;
        }

        /// <summary>
        /// Sorts by AwakeTime ascending, so the earliest wake comes first. Equal times compare as
        /// 0, and a null argument throws.
        /// </summary>
        public int CompareTo(WorkEventSleep wes)
        {
            if (AwakeTime < wes.AwakeTime)
            {
                return -1;
            }
            if (AwakeTime > wes.AwakeTime)
            {
                return +1;
            }
            return 0;
        }
    }
}
