using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Integrity.AI;
using Integrity.Component;
using Integrity.Input;
using Integrity.Work;
using Integrity.Utils;
using Integrity.AI.Menu;
using Integrity.Screen.Transition;
using Integrity.Screen.Dialog;
using Integrity.Screen.MainMenu;
using Integrity.Screen.Options;
using Integrity.Screen.Credits;

namespace Integrity.Screen.MainMenu
{
    /// <summary>
    /// The behavior description encapsulate what defines the intended actions of the
    /// users.
    /// </summary>
    public class MainMenuBehaviorDescription : BehaviorDescription
    {
        /// <summary>
        /// The source background images.
        /// </summary>
        public List<ComponentDescriptionContainer> MenuBackgrounds;

        /// <summary>
        /// The source menu labels.
        /// </summary>
        public List<ComponentDescriptionContainer> MenuLabels;

        /// <summary>
        /// The back button description.
        /// </summary>
        public ComponentDescriptionContainer BackButtonDescription;

        /// <summary>
        /// The description of the up arrow.
        /// </summary>
        public ComponentDescriptionContainer UpArrowDescription;

        /// <summary>
        /// The description of the Down arrow.
        /// </summary>
        public ComponentDescriptionContainer DownArrowDescription;

        /// <summary>
        /// Copy function.
        /// </summary>
        /// <param name="bd"></param>
        public override void Copy(BehaviorDescription bd)
        {
            // These are reference copies; the lists and containers are shared with the source.
            base.Copy(bd);

            MainMenuBehaviorDescription mmbd = (MainMenuBehaviorDescription)bd;
            MenuBackgrounds = mmbd.MenuBackgrounds;
            MenuLabels = mmbd.MenuLabels;
            BackButtonDescription = mmbd.BackButtonDescription;
            UpArrowDescription = mmbd.UpArrowDescription;
            DownArrowDescription = mmbd.DownArrowDescription;
        }
    }

    /// <summary>
    /// The main menu behavior is not very exciting.  Its primary
    /// task is to coordinate other attributes such as a container behavior
    /// and a button press event.
    /// </summary>
    public class MainMenuBehavior : Behavior
    {
        /// <summary>
        /// Casting the description as MainMenuDescription for simple
        /// referencing..
        /// </summary>
        private MainMenuBehaviorDescription BehaviorDescription
        {
            get { return (MainMenuBehaviorDescription)Description; }
        }

        /// <summary>
        /// B button will back up to the Title screen.
        /// </summary>
        private StateChange bButtonEventComplete;
        /// <summary>
        /// This event is fed by the input service's B button queue.
        /// </summary>
        private WorkEvent bButtonEvent;

        /// <summary>
        /// The 'face' button should actually have a button press animation thus we
        /// mark the preparation to go 'back' here.
        /// </summary>
        private StateChange bButtonPressComplete;
        /// <summary>
        /// This behavior plays the back button's press animation and sound before the screen
        /// changes.
        /// </summary>
        private ButtonPressBehavior bButtonBehavior;

        /// <summary>
        /// Menu container...
        /// </summary>
        private MenuContainerBehavior menuBehavior;

        /// <summary>
        /// Advance to main menu.
        /// </summary>
        private StateChange menuBehaviorComplete;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public MainMenuBehavior() : base()
        {
            // The three children each signal through their own callback.
            bButtonEventComplete = new StateChange(BButtonEventComplete);
            bButtonEvent = new WorkEvent();
            bButtonEvent.Parent = this;
            Register(bButtonEvent, bButtonEventComplete);

            bButtonPressComplete = new StateChange(BButtonPressComplete);
            bButtonBehavior = new ButtonPressBehavior();
            bButtonBehavior.Parent = this;
            Register(bButtonBehavior, bButtonPressComplete);


            menuBehaviorComplete = new StateChange(MenuBehaviorComplete);
            menuBehavior = new MenuContainerBehavior();
            menuBehavior.Parent = this;
            Register(menuBehavior, menuBehaviorComplete);


            // Initialize casts Description to MainMenuBehaviorDescription, so this default must be
            // that type.
            Description = new MainMenuBehaviorDescription();
        }

        /// <summary>
        /// Set up the description for the parent and then construct the
        /// sub-clasess MenuContainerBehavior and ButtonPressBehavior.
        /// </summary>
        /// <param name="bd">Behavior Description</param>
        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);

            // Options are read before the menu is built, and a read error can replace the next
            // update screen with an error dialog.
            ReadOptions();

            MenuContainerBehaviorDescription mcbd = new MenuContainerBehaviorDescription();
            mcbd.BackgroundDescriptions = BehaviorDescription.MenuBackgrounds;
            mcbd.TextDescriptions = BehaviorDescription.MenuLabels;
            mcbd.UpArrowDescription = BehaviorDescription.UpArrowDescription;
            mcbd.DownArrowDescription = BehaviorDescription.DownArrowDescription;

            mcbd.MenuText = new List<string>();

            // The menu text comes from the labels' update descriptions, so the menu order follows
            // the label order.
            foreach (ComponentDescriptionContainer label in mcbd.TextDescriptions)
            {
                StringDescription s = (StringDescription)label.UpdateDescription;
                mcbd.MenuText.Add(s.Text.ToString());
            }

            //First entry has focus.
            //Use existing save game description to identify whether we should go to the new game
            //or to the continue option.


            mcbd.MenuInFocusIndex = 0x0;

            // The second entry gets focus only for a saved game outside trial mode.
            if (!ScreenManager.Instance.GameSave.NewGame && !Guide.IsTrialMode)
            {
                mcbd.MenuInFocusIndex = 0x1;
            }


            menuBehavior.Initialize(mcbd);
        }

        /// <summary>
        /// Add the behaviors to the service.  We add the work events
        /// to the service via a function delegate so that the service
        /// determines how work event should be processed (there are a sequence
        /// of different work queues that are understood by the SimTime and SysTime
        /// iteration code in the service).
        /// </summary>
        /// <param name="screenService"></param>
        public override void AddChildren(IScreenService screenService)
        {
            // The work event is queued after the child behaviors are added to the service.
            base.AddChildren(screenService);

            //Wire up services.
            screenService.Add(menuBehavior);
            screenService.Add(bButtonBehavior);

            IInputService inputService = (IInputService)screenService.Services.GetService(typeof(IInputService));
            bButtonEvent.AddToWorkQueueMethod = inputService.BButtonPressQueue;
            bButtonEvent.AddToQueue();

        }

        /// <summary>
        /// Remove the event from the service.
        /// </summary>
        /// <param name="screenService"></param>
        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            //Unhook services.
            screenService.Remove(menuBehavior);
            // Only the child behaviors are removed here; bButtonEvent stays on its queue.
            screenService.Remove(bButtonBehavior);
        }

        /// <summary>
        /// The menu behavior contains a completion callback, so we used
        /// it to trigger the launching of the next screen.
        /// </summary>
        /// <param name="child"></param>
        private void MenuBehaviorComplete(IBehaviorChild child)
        {
            // This captures the current screen before any transition so it can be returned to.
            Screen m = ScreenManager.Instance.UpdateScreen;

            //Check the state of the menu and start the correct screen.
            MenuContainerBehaviorDescription menuDescription = menuBehavior.BehaviorDescription;
            // The choice is matched against exact label text, so renaming a label breaks its
            // branch.
            String choice = menuDescription.MenuText[menuDescription.MenuInFocusIndex];

            //Options
            if (choice.Equals("Options"))
            {
                //Initialize the new screen factory.
                OptionsScreenFactory osf = new OptionsScreenFactory();
                // Options returns to the screen registered as "Main Menu".
                osf.BackScreen = "Main Menu";
                ScreenFactoryMgr.Instance.Register("Options", osf);

                //The return screen should preserve the current screen.
                ScreenManager.Instance.NextUpdateScreen = m;

                FadeBehavior.ApplyFadeBehavior("Options");
            }

            //Credits
            else if (choice.Equals("Credits"))
            {
                // Each visit registers a new factory under "Credits", replacing any earlier one.
                ScreenFactoryMgr.Instance.Register("Credits", new CreditsScreenFactory());
                FadeBehavior.ApplyFadeBehavior("Credits");
            }

            //Exit
            else if (choice.Equals("Return to Game Library"))
            {
                ScreenManager.Instance.Exit();
            }

            //Unlock Game
            else if (choice.Equals("Unlock"))
            {
                // The dialog draws over the current menu, so that screen is handed in as
                // PreviousScreen.
                UnlockDialogFactory udf = new UnlockDialogFactory();
                ScreenFactoryMgr.Instance.Register("Unlock", udf);
                udf.NextScreen = "Main Menu";
                udf.PreviousScreen = m;
                FadeBehavior.ApplyFadeBehavior("Unlock");
            }

            //Begin Game
            else if (choice.Equals("New"))
            {
                // "New" and "Continue" rely on factories registered elsewhere under those names.
                FadeBehavior.ApplyFadeBehavior("New");
            }
            else if (choice.Equals("Continue"))
            {
                FadeBehavior.ApplyFadeBehavior("Continue");
            }
        }

        /// <summary>
        /// We have just pressed the b button, now we need to animate the button to
        /// be pressed.
        /// </summary>
        /// <param name="child"></param>
        public void BButtonEventComplete(IBehaviorChild child)
        {
            // Presses that arrive while the animation is still running are ignored.
            if (bButtonBehavior.StateEntity.State == BehaviorState.IDLE_STATE)
            {
                ButtonPressBehaviorDescription bpbd = new ButtonPressBehaviorDescription();
                bpbd.SoundName = "Back";
                bpbd.ImageDescriptionContainer = BehaviorDescription.BackButtonDescription;
                bButtonBehavior.Initialize(bpbd);

            }
        }

        /// <summary>
        /// Change to the title screen after the B button has been
        /// pressed.
        /// </summary>
        /// <param name="child"></param>
        public void BButtonPressComplete(IBehaviorChild child)
        {
            //Fade to the new screen.
            FadeBehavior.ApplyFadeBehavior("Title");
        }



        /// <summary>
        /// The goal of this method is to read the game options from storage.
        /// </summary>
        private void ReadOptions()
        {
            //Set up the return screen to come back to the main screen.
            Screen returnFromError = ScreenManager.Instance.UpdateScreen;

            // The file name is built from the game description that the file is about to replace.
            StorageDevice storageDevice = ScreenManager.Instance.StorageDevice;
            string fileName = ScreenManager.Instance.GameDescription.GameName + "_Options.xml";

            //This is called at a time when the container hasn't been initialized in the storage device.
            if (ScreenManager.Instance.StorageContainer == null)
            {
                // With no container yet, the options already in memory stay as they are.
                return;
            }

            if (ScreenManager.Instance.StorageContainer.FileExists(fileName))
            {
                // Any failure to open or deserialize leads to the error dialog below.
                try
                {
                    StorageContainer container = ScreenManager.Instance.StorageContainer;

                    //Get the file container for reading the file from. The stream is closed
                    //whether or not deserialization throws.
                    using (Stream stream = container.OpenFile(fileName, FileMode.Open))
                    {
                        //Serialize the new options.
                        XmlSerializer xs = new XmlSerializer(typeof(GameDescription));
                        // The whole GameDescription is replaced with what the file holds, not
                        // merged with it.
                        GameDescription gd = (GameDescription)xs.Deserialize(stream);

                        ScreenManager.Instance.GameDescription = gd;
                    }
                }
                catch (Exception)
                {
                    //A somewhat clunky implementation of a dialog box...basically look at
                    //the current screen.  Register the transition screen and then initialize
                    //it with an OK button push to go to the main screen.
                    InfoDialogDescription idd = new InfoDialogDescription();
                    // The dialog returns to the screen that was current when ReadOptions began.
                    idd.PrevScreen = returnFromError;
                    idd.Message = "Error reading game options file.  Suggest deleting the file and re-starting the game.";
                    // The high draw order keeps the dialog above the menu.
                    idd.DrawOrder = 10000;
                    InfoDialog id = new InfoDialog();
                    ScreenManager.Instance.NextUpdateScreen = id;
                    id.Initialize(idd);

                    InfoDialogBehaviorDescription bd = new InfoDialogBehaviorDescription();
                    // "Main Menu" is registered again so the OK button can rebuild the menu.
                    ScreenFactoryMgr.Instance.Register("Main Menu", new MainMenuFactory());
                    bd.NextScreen = "Main Menu";
                    bd.SelectButtonDescription = id.OkButtonDescription;
                    InfoDialogBehavior ib = new InfoDialogBehavior();
                    ib.Initialize(bd);
                    id.Add(ib);
                }
            }
        }
    }
}
