/*
 * Behavior description for camera following; Copy adds nothing beyond the base copy.
 */
using Integrity.AI;

namespace Integrity.Camera
{
    public class CameraFollowBehaviorDescription : BehaviorDescription
    {
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
        }
    }
}
