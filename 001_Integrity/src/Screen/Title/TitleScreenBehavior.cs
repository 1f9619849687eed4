/*
 * Drives the title screen. Each update polls the Start button on gamepads one to four, and the
 * keyboard Enter key, until one is pressed. The first press records which controller is primary
 * and starts a button-press child behavior. When that child completes, screen factories are
 * registered by name and the screen fades either to storage selection or, if no gamer is signed in
 * on the primary controller, to a yes/no dialog that offers a sign-in. Polling stops for good
 * after the first press because startPressed is never cleared in this class.
 */
using System;
using System.Collections.Generic;
using Integrity.Utils;
using Integrity.AI.Menu;
using Integrity.Screen.Dialog;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Integrity.Screen.Transition;
using Integrity.Screen.Credits;


namespace Integrity.Screen.Title
{
    public class TitleScreenBehavior : Integrity.AI.Behavior
    {

        // Start Game code.
        private Integrity.Work.WorkEvent startButtonEvent;
        private StateChange startButtonPress;
        private ButtonPressBehavior startButtonBehavior;
        private ButtonPressBehaviorDescription startButtonDescription;
        private StateChange startButtonPressComplete;
        protected TitleScreenBehaviorDescription titleScreenBehaviorDescription
        {
            get
            {
                return (TitleScreenBehaviorDescription)Description;
            }
        }

        public TitleScreenBehavior()
            : base()
        {
            startButtonPress = new StateChange(StartButtonPress);
            startButtonEvent = new Integrity.Work.WorkEvent();
            startButtonEvent.Parent = this;
            Register(startButtonEvent, startButtonPress);

            startButtonPressComplete = new StateChange(StartButtonPressComplete);
            startButtonBehavior = new ButtonPressBehavior();
            startButtonBehavior.Parent = this;
            // When the press animation finishes, control passes to StartButtonPressComplete.
            Register(startButtonBehavior, startButtonPressComplete);
            startButtonDescription = new ButtonPressBehaviorDescription();
            startButtonDescription.SoundName = "Select";

            Description = new TitleScreenBehaviorDescription();
        }

        public override void Initialize(AI.BehaviorDescription bd)
        {
            base.Initialize(bd);
            // This must follow base.Initialize, because the image container is read from the
            // description set there.
            startButtonDescription.ImageDescriptionContainer = titleScreenBehaviorDescription.StartButtonImageDescription;
            // Entering the title clears the storage container and marks the save as a new game.
            ScreenManager.Instance.StorageContainer = null;
            ScreenManager.Instance.GameSave.NewGame = true;
            // Stops any rumble left on the primary controller.
            GamePad.SetVibration(ScreenManager.Instance.PrimaryPlayerIndex, 0f, 0f);

            // Requests an Update so input polling begins.
            UpdateFlag = true;
        }

        public override void Update()
        {
            base.Update();

            // Input is read only before the first press and while the Guide overlay is hidden.
            // While the Guide is open, the else branch keeps requesting updates without reading
            // input.
            if (!startPressed && !Guide.IsVisible)
            {
                try
                {

                    // Controllers are checked in order from one to four, and the first match wins.
                    // Keyboard Enter counts as player one.
                    if(GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed || Keyboard.GetState().IsKeyDown( Keys.Enter))
                    {
                        ScreenManager.Instance.PrimaryPlayerIndex = PlayerIndex.One;
                        StartButtonPress(null);
                    }
                    else
                    {
                        if (GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed)
                        {
                            ScreenManager.Instance.PrimaryPlayerIndex = PlayerIndex.Two;
                            StartButtonPress(null);
                        }
                        else
                        {
                            if (GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed)
                            {
                                ScreenManager.Instance.PrimaryPlayerIndex = PlayerIndex.Three;
                                StartButtonPress(null);
                            }
                            else
                            {
                                if (GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed)
                                {
                                    ScreenManager.Instance.PrimaryPlayerIndex = PlayerIndex.Four;
                                    StartButtonPress(null);
                                }
                                else
                                {
                                    // With nothing pressed, another update is requested. After a
                                    // press none is requested, so polling ends.
                                    UpdateFlag = true;
                                }
                            }
                        }
                    }



                }
                catch
                {
                    // Ignore missing gamepad.
                }

            }

            else if (!startPressed)
            {
                UpdateFlag = true;
            }


        }

        /// <summary>
        /// The press behavior is added to and removed from the screen service along with this
        /// behavior.
        /// </summary>
        public override void AddChildren(Integrity.Screen.IScreenService screenService)
        {
            base.AddChildren(screenService);
            screenService.Add(startButtonBehavior);

        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Remove(startButtonBehavior);
        }

        private bool startPressed = false;

        /// <summary>
        /// Also serves as the callback for startButtonEvent. Initializing the child with
        /// startButtonDescription starts the press animation.
        /// </summary>
        public void StartButtonPress(AI.IBehaviorChild child)
        {
            startPressed = true;
            startButtonBehavior.Initialize(startButtonDescription);
        }

        /// <summary>
        /// Get to the storage screen. If a user has not signed in, do so.
        /// </summary>
        public void StartButtonPressComplete(AI.IBehaviorChild child)
        {
            // The current screen becomes PrevScreen for every factory registered below.
            var currentScreen = ScreenManager.Instance.UpdateScreen;

            if (currentScreen == null)
            {
                // Throws if no screen is being updated.
                throw new Exception("Should not happen!");
            }

            else
            {

                // SignedInGamers is indexed by PlayerIndex and gives null when no one is signed in
                // on that controller.
                var gamer =
                    Gamer.SignedInGamers[ScreenManager.Instance.PrimaryPlayerIndex];

                if (gamer == null)
                {

                    // The flow is: the "No Signed In Gamer" dialog leads to "Sign In" on yes, then
                    // to "Storage". It leads straight to "Storage" on no. Storage then leads to
                    // "Main Menu". Register replaces any factories left from an earlier visit.
                    var storageSelectorFactory = new StorageSelectorFactory();
                    storageSelectorFactory.NextScreen = "Main Menu";
                    storageSelectorFactory.PrevScreen = currentScreen;
                    ScreenFactoryMgr.Instance.Register("Storage", storageSelectorFactory);

                    var signInDialogFactory = new SignInDialogFactory();
                    signInDialogFactory.PrevScreen = currentScreen;
                    signInDialogFactory.NextScreen = "Storage";
                    ScreenFactoryMgr.Instance.Register("Sign In", signInDialogFactory);

                    // Create dialog asking if you want to sign in.
                    var ynDialogDescription = new YNDialogDescription();
                    // 10000 overrides the dialog's default draw order of 1000000.
                    ynDialogDescription.DrawOrder = 10000;
                    ynDialogDescription.PrevScreen = currentScreen;
                    ynDialogDescription.Question =
                        "No gamer is signed into this controller which will prevent game saves. Do you want to sign in?";

                    // Create behavior for yn dialog.
                    var ynDialogBehaviorDescription = new YNDialogBehaviorDescription();
                    ynDialogBehaviorDescription.NoScreen = "Storage";
                    ynDialogBehaviorDescription.YesScreen = "Sign In";

                    // Create a YN Factory
                    var ynDialogFactory = new YNDialogFactory();
                    ynDialogFactory.DialogDescription = ynDialogDescription;
                    ynDialogFactory.BehaviorDescription = ynDialogBehaviorDescription;

                    ScreenFactoryMgr.Instance.Register("No Signed In Gamer", ynDialogFactory);
                    // The name passed here is the one just registered with ScreenFactoryMgr.
                    FadeBehavior.ApplyFadeBehavior("No Signed In Gamer");

                }

                else
                {

                    // With a gamer signed in, the sign-in dialog is skipped and the screen goes
                    // straight to storage.
                    var storageSelectorFactory = new StorageSelectorFactory();
                    storageSelectorFactory.PrevScreen = currentScreen;
                    storageSelectorFactory.NextScreen = "Main Menu";
                    ScreenFactoryMgr.Instance.Register("Storage", storageSelectorFactory);
                    FadeBehavior.ApplyFadeBehavior("Storage");
                }
            }


        }
    }
}
