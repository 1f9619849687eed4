/*
 * Behavior description carrying a camera component; Copy shares that component by reference, then
 * copies the base fields.
 */
using Integrity.AI;
namespace Integrity.Camera {
    public class CameraBehaviorDescription : BehaviorDescription {
        public CameraComponent Component;

        public override void Copy(BehaviorDescription bd) {
            CameraBehaviorDescription cbd = (CameraBehaviorDescription)bd;
            Component = cbd.Component;
            base.Copy(bd);
        }
    }
}
