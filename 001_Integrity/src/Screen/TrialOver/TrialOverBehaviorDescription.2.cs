using Integrity.AI;
using Integrity.Audio;
using Integrity.Component;
namespace Integrity.Screen.TrialOver
{
    /// <summary>
    /// Description of the trial-over screen: the screen to go to next and the containers of its A
    /// and B button components.
    /// </summary>
    public class TrialOverBehaviorDescription : BehaviorDescription
    {
        public string NextScreen;
        public ComponentDescriptionContainer BButtonDescription;
        public ComponentDescriptionContainer AButtonDescription;
        /// <summary>
        /// Copies field by field from another description, which must be a
        /// TrialOverBehaviorDescription or the cast throws.
        /// </summary>
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            TrialOverBehaviorDescription behaviorDescription = (TrialOverBehaviorDescription)bd;
            NextScreen = behaviorDescription.NextScreen;
            // The button containers are shared by reference with the source, not duplicated.
            BButtonDescription = behaviorDescription.BButtonDescription;
            AButtonDescription = behaviorDescription.AButtonDescription;
        }
    }
}
