/*
 * Declares the delegate types used to queue work events and to get or set single values, some
 * passed by reference, plus worker priority constants.
 */
using System;
using Microsoft.Xna.Framework;

namespace Integrity.Work
{
    public delegate void AddToWorkQueue(WorkEvent wr);

    public delegate float GetFloat();
    public delegate int GetInt();
    public delegate TimeSpan GetTimeSpan();

    public delegate void SetFloat(float f);
    public delegate void SetInt(int i);
    public delegate void SetThreadActivity(bool a);
    public delegate void SetTimeSpan(TimeSpan ts);
    /// <summary>
    /// The vector setters take their value by ref, so no copy of the struct is made for the call.
    /// </summary>
    public delegate void SetV2(ref Vector2 v2);
    public delegate void SetV4(ref Vector4 v4);

    /// <summary>
    /// Priority levels for workers, from highest to lowest.
    /// </summary>
    public static class WorkerPriority
    {
        /// <summary>
        /// Lower numbers mean higher priority: HIGHEST is 0 and LOWEST is 4.
        /// </summary>
        public const int HIGHEST = 0;
        public const int ABOVE_NORMAL = 1;
        public const int NORMAL = 2;
        public const int BELOW_NORMAL = 3;
        public const int LOWEST = 4;
    }
}
