/*
 * Waits on the credits screen for the B button, then fades to the next screen. The constructor
 * registers two children with completion callbacks: a work event and a button press behavior.
 * AddChildren adds the button behavior to the screen service and queues the event on the input
 * service's B button queue; when the event completes, the idle button behavior is started with the
 * Back sound and image, and when that press completes, a fade to the next screen begins.
 */
using Integrity.AI;
using Integrity.Utils;
using Integrity.AI.Menu;
using Integrity.Input; 
using Integrity.Screen.Transition;

namespace Integrity.Screen.Credits {
    public class CreditsScreenBehavior : Behavior { 
        private StateChange bButtonEventComplete;
        private Work.WorkEvent bButtonEvent;
        private StateChange bButtonPressComplete;
        private ButtonPressBehavior bButtonBehavior;
        private CreditsScreenBehaviorDescription description {
            get { return (CreditsScreenBehaviorDescription)Description; }
        }
        public CreditsScreenBehavior() {
            bButtonEventComplete = new StateChange(BButtonEventComplete);
            bButtonEvent = new Work.WorkEvent();
            bButtonEvent.Parent = this;
            Register(bButtonEvent, bButtonEventComplete);
            bButtonPressComplete = new StateChange(BButtonPressComplete);
            bButtonBehavior = new ButtonPressBehavior();
            bButtonBehavior.Parent = this;
            Register(bButtonBehavior, bButtonPressComplete);
            // A typed description exists from construction, so the description property can be
            // read before Initialize.
            Description = new CreditsScreenBehaviorDescription();

        }

        public override void Initialize(BehaviorDescription bd) {
            base.Initialize(bd);
        }


        public override void AddChildren(IScreenService screenService) {
            base.AddChildren(screenService);
            screenService.Add(bButtonBehavior);
            IInputService iis = (IInputService)screenService.Services.GetService(typeof(IInputService));
            bButtonEvent.AddToWorkQueueMethod = iis.BButtonPressQueue;
            bButtonEvent.AddToQueue();
        }

        public void BButtonEventComplete(IBehaviorChild child) {
            // Only an idle button behavior is initialized, so a B press while it is already
            // running starts nothing new.
            if (bButtonBehavior.StateEntity.State == BehaviorState.IDLE_STATE) {
                ButtonPressBehaviorDescription bpbD = new ButtonPressBehaviorDescription();
                bpbD.SoundName = "Back";
                bpbD.ImageDescriptionContainer = description.BackButtonDescription;
                bButtonBehavior.Initialize(bpbD);
            }
        }
        public void BButtonPressComplete(IBehaviorChild child) {
            FadeBehavior.ApplyFadeBehavior(description.NextScreen);
        }

    }
}
