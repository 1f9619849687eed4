/*
 * Describes one watched point: its position, a distance threshold, an optional flag to ignore the
 * Y axis, and the work events to raise when the measured distance crosses the threshold downward
 * or upward.
 */
namespace Integrity.Camera
{
    using Microsoft.Xna.Framework;
    using Work;

    public class CameraDistanceEvent
    {
        public bool IgnoreYAxis;
        public Vector3 Position;               
        public float PreviousDistance;
        public float DistanceThreshold;
        public WorkEvent CrossLessThan;
        public WorkEvent CrossGreaterThan;

        public CameraDistanceEvent()
        {
        }

        public CameraDistanceEvent(Vector3 pos, float dt, WorkEvent crossLess, WorkEvent crossGreat)
        {
            Position = pos;            
            DistanceThreshold = dt;
            CrossLessThan = crossLess;
            CrossGreaterThan = crossGreat;
            // Starts at float.MaxValue, whereas the parameterless constructor leaves it at 0 and
            // IgnoreYAxis false.
            PreviousDistance = float.MaxValue;
        }
    }
}
