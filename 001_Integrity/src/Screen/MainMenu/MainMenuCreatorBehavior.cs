/*
 * Decides how startup reaches the main menu. With a connected storage device it opens the game's
 * container and loads options; otherwise it registers the main menu factory and fades straight to
 * it. Unlike the storage selector, the container step is finished inside the callback rather than
 * in a later Update. Failures replace the current screen with an info dialog when the options file
 * cannot be read, or with a yes/no dialog offering another device when the container cannot be
 * opened.
 */
using System;
using Integrity.AI;
using Integrity.Component;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Integrity.Utils;
using Integrity.Screen.Dialog;
using Integrity.Screen.Transition;
using System.Xml.Serialization;
using System.IO;

namespace Integrity.Screen.MainMenu
{
    public class MainMenuCreatorBehavior : Behavior
    {
        private MainMenuCreatorBehaviorDescription BehaviorDescription
        {
            get { return (MainMenuCreatorBehaviorDescription)Description; }
        }

        /// <summary>
        /// Keeps BeginOpenContainer from being called again if Update runs more than once.
        /// </summary>
        private bool firstTime = true;
        public MainMenuCreatorBehavior() : base()
        {
            Description = new MainMenuCreatorBehaviorDescription();
        }
        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            // WorkEventUpdate updates only behaviors whose UpdateFlag is set, so this schedules
            // the first Update, which starts everything.
            UpdateFlag = true;
        }

        public override void Update()
        {
            base.Update();
           

            // create a dialog if needed
            //check to see if we have a storage device
            StorageDevice device = ScreenManager.Instance.StorageDevice;
            // Every Update resets the options to their defaults and starts a fresh GameSave.
            // Options found in the container later replace these defaults in the callback.
            ScreenManager.Instance.GameDescription.SetDefault();
            ScreenManager.Instance.GameSave = new GameSave();
            Integrity.Screen.Screen current = ScreenManager.Instance.UpdateScreen;

            // A null or disconnected device skips storage entirely and goes straight to the menu.
            if (device != null && device.IsConnected)
            {
                try
                {
                    if (firstTime)
                    {
                        device.BeginOpenContainer(ScreenManager.Instance.GameDescription.GameName,
                            new AsyncCallback(this.OpenStorageContainerCallback),
                            ScreenManager.Instance);
                        firstTime = false;
                    }
                }
                catch (Exception e)
                {
                    //error dialog
                    StorageSelectorFactory ssf = new StorageSelectorFactory();
                    ssf.NextScreen = "Main Menu";
                    ssf.PrevScreen = current;
                    ScreenFactoryMgr.Instance.Register("Storage", ssf);

                    YNDialogDescription ynd = new YNDialogDescription();
                    ynd.PrevScreen = current;
                    ynd.Question = "Error reading storage device. Game progress will not be saved. Would you like to select a different storage device?";
                    ynd.DrawOrder = 10000;

                    // The yes/no dialog is assembled by hand. It becomes the next update screen
                    // and is initialized, and its menu backgrounds and labels are then handed to
                    // the behavior that handles the answer.
                    YNDialog yndialog = new YNDialog();
                    ScreenManager.Instance.NextUpdateScreen = yndialog;
                    yndialog.Initialize(ynd);

                    YNDialogBehaviorDescription yndbd = new YNDialogBehaviorDescription();
                    yndbd.MenuBackgrounds = yndialog.MenuBackgrounds;
                    yndbd.MenuLabels = yndialog.MenuLabels;
                    yndbd.YesScreen = "Storage";
                    yndbd.NoScreen = "Main Menu";

                    YNDialogBehavior yndb = new YNDialogBehavior();
                    yndb.Initialize(yndbd);
                    yndialog.Add(yndb);
                }
            }
            else
            {
                ScreenFactoryMgr.Instance.Register("Main Menu", new MainMenuFactory());
                FadeBehavior.ApplyFadeBehavior("Main Menu");
            }
        
        }

        public void OpenStorageContainerCallback(IAsyncResult result)
        {
            // The result is checked for completion before EndOpenContainer is called on the device
            // stored in ScreenManager.
            if (result.IsCompleted)
            {
                Integrity.Screen.Screen current = ScreenManager.Instance.UpdateScreen;
                StorageDevice device = ScreenManager.Instance.StorageDevice;
                try
                {
                    ScreenManager.Instance.StorageContainer = device.EndOpenContainer(result);
                    //load options file if we have one
                    string filename = ScreenManager.Instance.GameDescription.GameName + "_Options.xml";
                    // Options are read before the autosave check, so the autosave file name uses
                    // the GameName from the loaded options when they exist.
                    if (ScreenManager.Instance.StorageContainer.FileExists(filename))
                    {
                        try
                        {
                            // The stream is closed whether or not deserialization throws.
                            using (Stream myFileStream = ScreenManager.Instance.StorageContainer.OpenFile(filename, FileMode.Open))
                            {
                                XmlSerializer deserializer = new XmlSerializer(typeof(GameDescription));
                                GameDescription gd = (GameDescription)deserializer.Deserialize(myFileStream);
                                ScreenManager.Instance.GameDescription = gd;
                            }
                        }
                        catch (Exception e)
                        {
                            //create an info dialog
                            InfoDialogDescription idd = new InfoDialogDescription();
                            idd.PrevScreen = current;
                            idd.Message = "Error reading game options file.  Suggest deleting the file and re-starting the game.";
                            idd.DrawOrder = 10000;

                            InfoDialog info = new InfoDialog();
                            ScreenManager.Instance.NextUpdateScreen = info;
                            info.Initialize(idd);

                            InfoDialogBehaviorDescription infobehaviordescription = new InfoDialogBehaviorDescription();
                            // "Main Menu" is registered here as well, because this path returns
                            // before the registration further down and the dialog's OK button
                            // leads to that name.
                            ScreenFactoryMgr.Instance.Register("Main Menu", new MainMenuFactory());
                            infobehaviordescription.NextScreen = "Main Menu";
                            infobehaviordescription.SelectButtonDescription = info.OkButtonDescription;

                            InfoDialogBehavior ib = new InfoDialogBehavior();
                            ib.Initialize(infobehaviordescription);
                            info.Add(ib);
                            // Returning skips the autosave check and the fade; the info dialog
                            // takes over from here.
                            return;

                        }


                    }
                    //load game file if we have one.
                    filename = ScreenManager.Instance.GameDescription.GameName + "_AutoSave.xml";
                    if (ScreenManager.Instance.StorageContainer.FileExists(filename))
                    {
                        // An existing autosave file sets NewGame to false on the GameSave created
                        // in Update.
                        ScreenManager.Instance.GameSave.NewGame = false;
                    }

                    // The factory is registered before the fade that is given the same name.
                    ScreenFactoryMgr.Instance.Register("Main Menu", new MainMenuFactory());
                    FadeBehavior.ApplyFadeBehavior("Main Menu");
                }
                catch
                {

                    //error dialog
                    StorageSelectorFactory ssf = new StorageSelectorFactory();
                    ssf.NextScreen = "Main Menu";
                    ssf.PrevScreen = current;
                    ScreenFactoryMgr.Instance.Register("Storage", ssf);

                    YNDialogDescription ynd = new YNDialogDescription();
                    ynd.PrevScreen = current;
                    ynd.Question = "Error reading storage device. Game progress will not be saved. Would you like to select a different storage device?";
                    ynd.DrawOrder = 10000;

                    YNDialog yndialog = new YNDialog();
                    ScreenManager.Instance.NextUpdateScreen = yndialog;
                    yndialog.Initialize(ynd);

                    YNDialogBehaviorDescription yndbd = new YNDialogBehaviorDescription();
                    yndbd.MenuBackgrounds = yndialog.MenuBackgrounds;
                    yndbd.MenuLabels = yndialog.MenuLabels;
                    yndbd.YesScreen = "Storage";
                    yndbd.NoScreen = "Main Menu";

                    YNDialogBehavior yndb = new YNDialogBehavior();
                    yndb.Initialize(yndbd);
                    yndialog.Add(yndb);

                }
            }
        }



    }
}
