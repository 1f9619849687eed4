using System.Linq;
using Microsoft.Xna.Framework;
using Integrity.AI;
using Integrity.Input;
using Integrity.Utils;
using Integrity.Work;

using Integrity.Screen.Pause;

namespace Integrity.Screen.Play
{
    /// <summary>
    /// Within the Play Screen, we wait for start button requests in order to
    /// generate the pause screen.
    /// </summary>
    public class PlayScreenBehavior : Behavior
    {
        /// <summary>
        /// Callback when the start button event happens.
        /// </summary>
        private StateChange startButtonComplete;

        /// <summary>
        /// The work event that waits for the Start Button queue to wake the
        /// work event.
        /// </summary>
        private WorkEvent startButtonEvent;

        /// <summary>
        /// The work event that waits for guide button to be visible.
        /// </summary>
        private WorkEvent guideButtonEvent;

        /// <summary>
        /// The inputservice.
        /// </summary>
        protected IInputService inputService;

        /// <summary>
        /// The constructor that initializes work events and registers
        /// them to not process work until an appropriate amount of
        /// game time has passed.
        /// </summary>
        public PlayScreenBehavior()
        {
            //Initialize Start Button Event
            startButtonComplete = new StateChange(StartButtonComplete);
            // Starting a WorkEvent wakes StartButtonComplete through Register.
            startButtonEvent = new WorkEvent();
            startButtonEvent.Parent = this;
            // The input service decides when the event fires once it is queued in AddChildren.
            Register(startButtonEvent, startButtonComplete);

            //Initialize Guide Button Event
            guideButtonEvent = new WorkEvent();
            // The guide event uses the same callback, so opening the guide also brings up the
            // pause screen.
            guideButtonEvent.Parent = this;
            //Note: we associate the guide event here but do not check it.
            Register(guideButtonEvent, startButtonComplete);

            // A plain BehaviorDescription is enough because this behavior has no settings of its
            // own.
            Description = new BehaviorDescription();
        }

        /// <summary>
        /// Do not do anything in the Initialize for the PlayScreenBehavior
        /// as a full transition is not required, only the addition of a new
        /// screen which is different than a transition screen.
        /// </summary>
        /// <param name="bd"></param>
        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
        }

        /// <summary>
        /// Hook the associated WorkEvents up to the services.
        /// </summary>
        /// <param name="screenService"></param>
        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            
            //Wire up the start button event.
            inputService = (IInputService)screenService.Services.GetService(typeof(IInputService));
            // Both events are queued only when the behavior is added to a screen service.
            startButtonEvent.AddToWorkQueueMethod = inputService.StartButtonPressQueue;
            startButtonEvent.AddToQueue();

            //Wire up the guide button event.
            guideButtonEvent.AddToWorkQueueMethod = inputService.GuideVisibleQueue;
            guideButtonEvent.AddToQueue();
        }

        /// <summary>
        /// Remove the associated WorkEvents from the services.
        /// </summary>
        /// <param name="screenService"></param>
        public override void RemoveChildren(IScreenService screenService)
        {
            // The work events are not taken off their queues here.
            base.RemoveChildren(screenService);
        }

        /// <summary>
        /// Dispatch the pause screen whe the user presses the start button.
        /// </summary>
        /// <param name="child"></param>
        private void StartButtonComplete(IBehaviorChild child)
        {
            //Register the Return screen.
            MyScreenFactory psf = new MyScreenFactory();
            // This registers the current play screen under "Return" so the pause screen can hand
            // it back as it is rather than building a new one.
            psf.Screen = ScreenManager.Instance.UpdateScreen;
            ScreenFactoryMgr.Instance.Register("Return",psf);

            //Initialize the pause screen and let it take it from there.
            PauseScreenFactory sf = new PauseScreenFactory();
            // Registering "Pause" again replaces any earlier factory with a new one.
            ScreenFactoryMgr.Instance.Register("Pause",sf);

            //Push the pause screen in the update screen to forgo drawing
            //and queuing.
            ScreenManager.Instance.NextUpdateScreen = sf.CreateScreen();
        }

        /// <summary>
        /// Screen factory that hands back an already existing screen.
        /// </summary>
        private class MyScreenFactory : ScreenFactory
        {
            /// <summary>
            /// The same instance is returned each time, so the screen keeps its state.
            /// </summary>
            public Screen Screen;

            protected override Screen ConstructScreen()
            {
                //Return the current screen!
                return Screen;
            }
        }
    }
}
