/*
 * Holds the trial-over behavior's settings: the image description containers used for the A and B
 * press feedback, and the name of the screen to fade to once the trial ends. Copy runs the base
 * copy and then takes all three values from the source.
 */
namespace Integrity.Screen.TrialOver
{
    using Integrity.AI;
    using Integrity.Component;
    using Integrity.Screen;
    using Integrity.Screen.Transition;
    using Microsoft.Xna.Framework;

    public class TrialOverBehaviorDescription : BehaviorDescription
    {
        public ComponentDescriptionContainer AButtonDescription;
        public ComponentDescriptionContainer BButtonDescription;
        public string NextScreen;

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            TrialOverBehaviorDescription description = (TrialOverBehaviorDescription) bd;
            this.NextScreen = description.NextScreen;
            this.AButtonDescription = description.AButtonDescription;
            this.BButtonDescription = description.BButtonDescription;
        }
    }
}
