/*
 * Drives the pause screen's input through a menu behavior that reports the chosen entry, a
 * B-button work event, and a button press behavior for the back button. The constructor registers
 * each child with a completion callback. Initialize builds the menu from the description's
 * containers, taking each label's current text from its update description. AddChildren hooks the
 * B event to the input service's queue and adds both behaviors to the screen. When the menu
 * completes, the chosen label text decides the next screen; a completed B press leads to the
 * screen registered as Return.
 */
using System.Collections.Generic;
using Integrity.AI;
using Integrity.AI.Menu;
using Integrity.Component;
using Integrity.Input;
using Integrity.Screen.Controller;
using Integrity.Screen.Dialog;
using Integrity.Screen.Options;
using Integrity.Screen.Transition;
using Integrity.Utils;
using Integrity.Work;
using Microsoft.Xna.Framework.GamerServices;

namespace Integrity.Screen.Pause
{
    public class PauseScreenBehavior : Behavior
    {
	    PauseScreenBehaviorDescription BehaviorDescription 
        {
            get { return (PauseScreenBehaviorDescription)this.Description; }
        }

        StateChange bButtonEventComplete;
        WorkEvent bButtonEvent;

        StateChange bButtonPressComplete;
        ButtonPressBehavior bButtonBehavior;

        MenuContainerBehavior menuBehavior;
        StateChange menuBehaviorComplete;

        public PauseScreenBehavior()
            : base()
        {
	        this.bButtonEventComplete = new StateChange(this.BButtonEventComplete);
            this.bButtonEvent = new WorkEvent();
            this.bButtonEvent.Parent = this;
            this.Register(this.bButtonEvent, this.bButtonEventComplete);

	        this.bButtonPressComplete = new StateChange(this.BButtonPressComplete);
            this.bButtonBehavior = new ButtonPressBehavior();
            this.bButtonBehavior.Parent = this;
            this.Register(bButtonBehavior, bButtonPressComplete);

	        this.menuBehaviorComplete = new StateChange(this.MenuBehaviorComplete);
            this.menuBehavior = new MenuContainerBehavior();
            this.menuBehavior.Parent = this;
            this.Register(menuBehavior, menuBehaviorComplete);

            this.Description = new PauseScreenBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            MenuContainerBehaviorDescription mcbd = new MenuContainerBehaviorDescription();
            mcbd.BackgroundDescriptions = this.BehaviorDescription.MenuBackgrounds;
            mcbd.TextDescriptions = this.BehaviorDescription.MenuLabels;
            mcbd.UpArrowDescription = this.BehaviorDescription.UpArrow;
            mcbd.DownArrowDescription = this.BehaviorDescription.DownArrow;

            // MenuText is filled in label order, so MenuInFocusIndex in MenuBehaviorComplete
            // selects the matching entry. Every text container must hold a StringDescription with
            // non-null Text.
            mcbd.MenuText = new List<string>();
            StringDescription sd2;
            foreach (var comp in mcbd.TextDescriptions)
            {
                sd2 = (StringDescription)comp.UpdateDescription;
                mcbd.MenuText.Add(sd2.Text.ToString());
            }
            this.menuBehavior.Initialize(mcbd);
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            var service = (IInputService)screenService.Services.GetService(typeof(IInputService));
            // The B event waits on the input service's B-button queue; the constructor's Register
            // tied its completion to BButtonEventComplete.
            this.bButtonEvent.AddToWorkQueueMethod = service.BButtonPressQueue;
            this.bButtonEvent.AddToQueue();

            screenService.Add(menuBehavior);
            screenService.Add(bButtonBehavior);
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Remove(menuBehavior);
            screenService.Remove(bButtonBehavior);
        }

        void MenuBehaviorComplete(IBehaviorChild child)
        {
            // The screen being updated when the menu completes is kept as the screen to come back
            // to.
            var menuContainer = ScreenManager.Instance.UpdateScreen;
            var mcbd = this.menuBehavior.BehaviorDescription;
            var menuText = mcbd.MenuText[mcbd.MenuInFocusIndex];
            // Labels are compared exactly, so text that matches no branch leaves the screen
            // unchanged.
            if (menuText.Equals("Options"))
            {
                // The options factory is registered again on each selection, with Pause as its
                // back screen. The current screen is set as the next update screen before the fade
                // moves to Options by name.
                var sof = new OptionsScreenFactory();
                sof.BackScreen = "Pause";
                ScreenFactoryMgr.Instance.Register("Options", sof);
                ScreenManager.Instance.NextUpdateScreen = menuContainer;
                FadeBehavior.ApplyFadeBehavior("Options");
            }
            else if (menuText.Equals("Exit to Main Menu"))
            {
                // With a signed-in primary player, a yes/no dialog asks for confirmation, where
                // Yes leads to Main Menu and No returns to Pause. With no one signed in, the game
                // fades straight to the main menu.
                SignedInGamer gamer = Gamer.SignedInGamers[ScreenManager.Instance.PrimaryPlayerIndex];
                if (gamer != null)
                {
                    var yndd = new YNDialogDescription();
                    yndd.DrawOrder = 10000;
                    yndd.PrevScreen = menuContainer;
                    yndd.Question = "Are you sure you want to Exit to Main Menu? All progress will be lost since the last save point.";
                    var yndbd = new YNDialogBehaviorDescription();
                    yndbd.NoScreen = "Pause";
                    yndbd.YesScreen = "Main Menu";

                    var ynd = new YNDialogFactory();
                    ynd.DialogDescription = yndd;
                    ynd.BehaviorDescription = yndbd;
                    ScreenManager.Instance.NextUpdateScreen = ynd.CreateScreen();
                }
                else
                {
                    FadeBehavior.ApplyFadeBehavior("Main Menu");
                }
            }
            else if (menuText.Equals("Unlock"))
            {
                // The unlock dialog factory returns to Pause afterwards and keeps the current
                // screen as its previous screen.
                var udf = new UnlockDialogFactory();
                udf.NextScreen = "Pause";
                udf.PreviousScreen = menuContainer;
                ScreenFactoryMgr.Instance.Register("Unlock", udf);
                FadeBehavior.ApplyFadeBehavior("Unlock");
            }
            else if (menuText.Equals("Load Previous Save Point"))
            {
            }
            else if (menuText.Equals("Controller View"))
            {
                var controllerFactory = new ControllerScreenFactory();
                ScreenFactoryMgr.Instance.Register("Controller", controllerFactory);
                FadeBehavior.ApplyFadeBehavior("Controller");
            }
            else if (menuText.Equals("Return"))
            {
                // This relies on a factory already registered under Return and builds a new screen
                // from it on each selection.
                ScreenManager.Instance.NextUpdateScreen = ScreenFactoryMgr.Instance.Get("Return").CreateScreen();
            }
        }

        public void BButtonEventComplete(IBehaviorChild child)
        {
	        // The press behavior is started only from the idle state, so B presses while it is
	        // busy start nothing. It plays the Back sound and animates the back button's image
	        // container.
	        if (this.bButtonBehavior.StateEntity.State == BehaviorState.IDLE_STATE)
	        {
                ButtonPressBehaviorDescription bpbd = new ButtonPressBehaviorDescription();
                bpbd.SoundName = "Back";
                bpbd.ImageDescriptionContainer = this.BehaviorDescription.BackButtonDescription;
                this.bButtonBehavior.Initialize(bpbd);
            }
        }

        public void BButtonPressComplete(IBehaviorChild child)
        {
            // Once the press behavior finishes, a new screen from the Return factory becomes the
            // next update screen.
            ScreenManager.Instance.NextUpdateScreen =
                ScreenFactoryMgr.Instance.Get("Return").CreateScreen();
        }
    }
}
