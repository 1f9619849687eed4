/*
 * Runs the trial-over screen's input. A opens the marketplace and B fades to the main menu, and
 * once the game is no longer a trial the behavior fades to the configured next screen. Each button
 * has a work event placed on the input service's press queue and a ButtonPressBehavior. Completing
 * the event starts the press behavior, and completing the press behavior triggers the button's
 * action. The constructor wires the four children to their handlers, AddChildren queues both
 * events and adds both press behaviors to the screen, and RemoveChildren removes the press
 * behaviors.
 */
namespace Integrity.Screen.TrialOver
{
    using Integrity.AI;
    using Integrity.AI.Menu;
    using Integrity.Audio;
    using Integrity.Input;
    using Integrity.Screen.Transition;
    using Integrity.Utils;
    using Integrity.Work;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Runtime.CompilerServices;

    public class TrialOverBehavior : Behavior
    {
        private StateChange aButtonEventComplete;
        private WorkEvent aButtonEvent;
        private StateChange aButtonPressComplete;
        private ButtonPressBehavior aButtonBehavior;
        private StateChange bButtonEventComplete;
        private WorkEvent bButtonEvent;
        private StateChange bButtonPressComplete;
        private ButtonPressBehavior bButtonBehavior;

        public TrialOverBehavior()
        {
            // Each child gets its Parent set and is registered with the StateChange that handles
            // its completion.
            this.aButtonEventComplete = new StateChange(this.AButtonEventComplete);
            this.aButtonEvent = new WorkEvent();
            this.aButtonEvent.Parent = this;
            base.Register(this.aButtonEvent, this.aButtonEventComplete);
            this.aButtonPressComplete = new StateChange(this.AButtonPressComplete);
            this.aButtonBehavior = new ButtonPressBehavior();
            this.aButtonBehavior.Parent = this;
            base.Register(this.aButtonBehavior, this.aButtonPressComplete);
            this.bButtonEventComplete = new StateChange(this.BButtonEventComplete);
            this.bButtonEvent = new WorkEvent();
            this.bButtonEvent.Parent = this;
            base.Register(this.bButtonEvent, this.bButtonEventComplete);
            this.bButtonPressComplete = new StateChange(this.BButtonPressComplete);
            this.bButtonBehavior = new ButtonPressBehavior();
            this.bButtonBehavior.Parent = this;
            base.Register(this.bButtonBehavior, this.bButtonPressComplete);
            base.Description = new TrialOverBehaviorDescription();
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            // The screen's services must already hold an IInputService; otherwise GetService
            // returns null and the next line throws.
            IInputService service = (IInputService) screenService.Services.GetService(typeof(IInputService));
            this.aButtonEvent.AddToWorkQueueMethod = new AddToWorkQueue(service.AButtonPressQueue);
            this.aButtonEvent.AddToQueue();
            this.bButtonEvent.AddToWorkQueueMethod = new AddToWorkQueue(service.BButtonPressQueue);
            this.bButtonEvent.AddToQueue();
            screenService.Add(this.aButtonBehavior);
            screenService.Add(this.bButtonBehavior);
        }

        private void AButtonEventComplete(IBehaviorChild child)
        {
            // Starts the press only when the A press behavior is idle, so a press that comes while
            // one is running is ignored.
            if (this.aButtonBehavior.StateEntity.State == BehaviorState.IDLE_STATE)
            {
                ButtonPressBehaviorDescription description = new ButtonPressBehaviorDescription {
                    SoundName = "Select",
                    ImageDescriptionContainer = this.TrialOverBehaviorDescription.AButtonDescription
                };
                this.aButtonBehavior.Initialize(description);
            }
        }

        private void AButtonPressComplete(IBehaviorChild child)
        {
            // Needs a signed-in primary player and a hidden Guide, because the marketplace is
            // opened through the Guide for that player.
            if (Gamer.SignedInGamers[ScreenManager.Instance.PrimaryPlayerIndex] != null)
            {
                if (!Guide.IsVisible)
                {
                    try
                    {
                        Guide.ShowMarketplace(ScreenManager.Instance.PrimaryPlayerIndex);
                        // Reached only when ShowMarketplace returns without throwing. A thrown
                        // exception is caught and leaves the behavior as it was.
                        base.UpdateFlag = true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void BButtonEventComplete(IBehaviorChild child)
        {
            // Same as the A path, but with the Back sound and the B image container.
            if (this.bButtonBehavior.StateEntity.State == BehaviorState.IDLE_STATE)
            {
                ButtonPressBehaviorDescription description = new ButtonPressBehaviorDescription {
                    SoundName = "Back",
                    ImageDescriptionContainer = this.TrialOverBehaviorDescription.BButtonDescription
                };
                this.bButtonBehavior.Initialize(description);
            }
        }

        private void BButtonPressComplete(IBehaviorChild child)
        {
            // B always goes to the screen named Main Menu, whatever NextScreen holds.
            FadeBehavior.ApplyFadeBehavior("Main Menu");
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Remove(this.aButtonBehavior);
            screenService.Remove(this.bButtonBehavior);
        }

        public override void Update()
        {
            base.Update();
            // Checked on every update, because UpdateFlag is set each time. After a purchase ends
            // trial mode, this fades from the current update screen to NextScreen.
            if (!Guide.IsTrialMode)
            {
                FadeBehavior.ApplyFadeBehavior(this.TrialOverBehaviorDescription.NextScreen, (GameScreen) ScreenManager.Instance.UpdateScreen);
            }
            base.UpdateFlag = true;
        }

        public TrialOverBehaviorDescription TrialOverBehaviorDescription
        {
            get
            {
                return (TrialOverBehaviorDescription) base.Description;
            }
        }
    }
}
