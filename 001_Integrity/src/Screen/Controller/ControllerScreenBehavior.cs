/*
 * Handles the B button on a controller screen. A work event waits on the input service's B-button
 * queue. When it completes and the button-press behavior is idle, that behavior is initialized
 * with the "Back" sound and the back-button image description. When the button-press behavior
 * completes, a fade to the described next screen starts.
 */
namespace Integrity.Screen.Controller
{
    using AI;
	using Utils;
	using Work;
	using Input;
	using Component;
	using AI.Menu;
	using Integrity.Screen.Transition;

    public class ControllerScreenBehavior : Behavior
    {
        StateChange bButtonEventComplete;
        WorkEvent bButtonEvent;        
        StateChange bButtonPressComplete;
        ButtonPressBehavior bButtonBehavior;        

        ControllerScreenBehaviorDescription description
        {
            get
            {
                return (ControllerScreenBehaviorDescription)Description;
            }
        }

        public ControllerScreenBehavior()            
        {
            bButtonEventComplete = new StateChange(BButtonEventComplete);
            bButtonEvent = new WorkEvent();
            bButtonEvent.Parent = this;
            // The completion handler is registered before the event is ever queued.
            Register(bButtonEvent, bButtonEventComplete);

            bButtonPressComplete = new StateChange(BButtonPressComplete);
            bButtonBehavior = new ButtonPressBehavior();            
            bButtonBehavior.Parent = this;
            // The button-press behavior is a child of this behavior, and its completion triggers
            // the fade.
            Register(bButtonBehavior, bButtonPressComplete);
            
            Description = new ControllerScreenBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);

            // The button behavior joins the screen before the B-button event is queued.
            screenService.Add(bButtonBehavior);
            IInputService inputService = (IInputService)screenService.Services.GetService(typeof(IInputService));
            bButtonEvent.AddToWorkQueueMethod = inputService.BButtonPressQueue;
            bButtonEvent.AddToQueue();
        }

        public void BButtonEventComplete(IBehaviorChild child)
        {
            // While the press behavior is running, further B presses are ignored.
            if (bButtonBehavior.StateEntity.State == AI.BehaviorState.IDLE_STATE)
            {                
                // A new description is built for each accepted press.
                ButtonPressBehaviorDescription bbd = new ButtonPressBehaviorDescription();
                bbd.SoundName = "Back";
                bbd.ImageDescriptionContainer = description.BackButtonDescription;
                bButtonBehavior.Initialize(bbd);
            }
        }
        public void BButtonPressComplete(IBehaviorChild child)
        {
            // Fades to NextScreen from this behavior's description.
            FadeBehavior.ApplyFadeBehavior(description.NextScreen);
        }
    }
}
