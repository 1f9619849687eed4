/*
 * Lets the player pick a storage device, opens the game's container on it, and loads saved options
 * before fading to the main menu. Both asynchronous steps work the same way: the Begin call passes
 * a callback that only stores the IAsyncResult and sets UpdateFlag, and a later Update finishes
 * the step with the matching End call. Each failure replaces the current screen with a dialog. An
 * info dialog appears when no usable device is chosen, the container cannot be opened, or the
 * options file cannot be read. A yes/no dialog offering another selection appears when finishing
 * the container step fails.
 */
using System;
using Integrity.AI;
using Microsoft.Xna.Framework.Storage;
using Integrity.Screen.Transition;
using System.Xml.Serialization;
using System.IO;

namespace Integrity.Screen.Dialog
{
    public class StorageSelectorBehavior : Behavior
    {
        /// <summary>
        /// Set by StorageDeviceCallback and cleared once Update has handled it, so each selector
        /// result is processed once.
        /// </summary>
        IAsyncResult storageDeviceResult;
        /// <summary>
        /// Set by OpenStorageContainerCallback; Update acts on it only after it reports
        /// IsCompleted.
        /// </summary>
        IAsyncResult storageContainerResult;

        StorageSelectorBehaviorDescription storageSelectorBehaviorDescription
        {
            get { return (StorageSelectorBehaviorDescription)Description; }
        }

        /// <summary>
        /// Keeps the selector from being shown again on later Update calls.
        /// </summary>
        private bool firstTime = true;
        public StorageSelectorBehavior() : base()
        {
            Description = new StorageSelectorBehaviorDescription();
        }
        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            // WorkEventUpdate calls Update only on behaviors whose UpdateFlag is set, so this is
            // what makes the first Update, which opens the selector, run.
            UpdateFlag = true;
        }
        public override void Update()
        {
            base.Update();
            //turn on device selector
            if (firstTime)
            {
                StorageDevice.BeginShowSelector(ScreenManager.Instance.PrimaryPlayerIndex, 
                    new AsyncCallback(this.StorageDeviceCallback), 
                    ScreenManager.Instance);
                firstTime = false;
            }

            if (storageDeviceResult != null && storageDeviceResult.IsCompleted)
            {
                // The device is stored even when it is null, so later code reading
                // ScreenManager.Instance.StorageDevice has to allow for that.
                StorageDevice device = StorageDevice.EndShowSelector(storageDeviceResult);
                ScreenManager.Instance.StorageDevice = device;

                //if it is not connected show info dialog
                if (device == null || !device.IsConnected)
                {
                    //create an info dialog
                    InfoDialogDescription idd = new InfoDialogDescription();
                    // A null device and a disconnected one are handled alike. The dialog gets this
                    // behavior's PrevScreen, and its OK button, through InfoDialogBehavior, leads
                    // to this behavior's NextScreen.
                    idd.PrevScreen = storageSelectorBehaviorDescription.PrevScreen;
                    idd.Message = "You have not selected a storage device.  Game options and game progress will not be saved.";
                    idd.DrawOrder = 10000;
                    idd.OkString = "Ok";

                    InfoDialog info = new InfoDialog();
                    // The dialog becomes the next update screen before it is initialized and given
                    // its behavior; every hand-built dialog in this file follows the same order.
                    ScreenManager.Instance.NextUpdateScreen = info;
                    info.Initialize(idd);

                    InfoDialogBehaviorDescription infobehaviordescription = new InfoDialogBehaviorDescription();
                    infobehaviordescription.NextScreen = storageSelectorBehaviorDescription.NextScreen;
                    infobehaviordescription.SelectButtonDescription = info.OkButtonDescription;

                    InfoDialogBehavior ib = new InfoDialogBehavior();
                    ib.Initialize(infobehaviordescription);
                    info.Add(ib);


                }
                else
                {
                    // Any container left from an earlier selection is disposed before a new one is
                    // opened on the chosen device.
                    if (ScreenManager.Instance.StorageContainer != null)
                    {
                        ScreenManager.Instance.StorageContainer.Dispose();
                    }
                    //if it is connected, open the container
                    try
                    {
                        // The container is named after the game, and the options and autosave
                        // files below are looked up inside it.
                        device.BeginOpenContainer(ScreenManager.Instance.GameDescription.GameName,
                            new AsyncCallback(this.OpenStorageContainerCallback),
                            ScreenManager.Instance);
                    }
                    catch
                    {
                        // Reached when BeginOpenContainer throws; the message differs, but the OK
                        // path is the same as in the no-device case.
                        InfoDialogDescription idd = new InfoDialogDescription();
                        idd.PrevScreen = storageSelectorBehaviorDescription.PrevScreen;
                        idd.Message = "You do not have the privilages to save to the Storage device."+
                            "  Game options and game progress will not be saved.";
                        idd.DrawOrder = 10000;
                        idd.OkString = "Ok";

                        InfoDialog info = new InfoDialog();
                        ScreenManager.Instance.NextUpdateScreen = info;
                        info.Initialize(idd);

                        InfoDialogBehaviorDescription infobehaviordescription = new InfoDialogBehaviorDescription();
                        infobehaviordescription.NextScreen = storageSelectorBehaviorDescription.NextScreen;
                        infobehaviordescription.SelectButtonDescription = info.OkButtonDescription;

                        InfoDialogBehavior ib = new InfoDialogBehavior();
                        ib.Initialize(infobehaviordescription);
                        info.Add(ib);

                    }

                }
                // Cleared so the completed selector result is not handled again on the next
                // Update.
                storageDeviceResult = null;
            }
            if (storageContainerResult != null && storageContainerResult.IsCompleted)
            {
                // The current screen is captured first so the error dialogs below can use it as
                // their PrevScreen.
                Integrity.Screen.Screen current = ScreenManager.Instance.UpdateScreen;
                StorageDevice device = ScreenManager.Instance.StorageDevice;
                try
                {
                    ScreenManager.Instance.StorageContainer = device.EndOpenContainer(storageContainerResult);
                    //load options file if we have one
                    string filename = ScreenManager.Instance.GameDescription.GameName + "_Options.xml";
                    // Options are read before the autosave check, so a loaded GameDescription
                    // supplies the GameName used to build the autosave file name.
                    StorageContainer sc = ScreenManager.Instance.StorageContainer;
                    if (sc.FileExists(filename))
                    {
                        try
                        {
                            using (Stream stream = sc.OpenFile(filename, FileMode.Open))
                            {
                                XmlSerializer deserializer = new XmlSerializer(typeof(GameDescription));
                                GameDescription gd = (GameDescription)deserializer.Deserialize(stream);
                                // The deserialized description replaces the current one as a
                                // whole.
                                ScreenManager.Instance.GameDescription = gd;
                            }
                        }
                        catch 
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
                            infobehaviordescription.NextScreen = "Main Menu";
                            infobehaviordescription.SelectButtonDescription = info.OkButtonDescription;

                            InfoDialogBehavior ib = new InfoDialogBehavior();
                            ib.Initialize(infobehaviordescription);
                            info.Add(ib);
                            // Returning here skips the autosave check and the fade; the info
                            // dialog's OK button leads to "Main Menu".
                            return;

                        }
                        

                    }
                    filename = ScreenManager.Instance.GameDescription.GameName + "_AutoSave.xml";
                    if (ScreenManager.Instance.StorageContainer.FileExists(filename))
                    {
                        // An existing autosave file sets NewGame to false on the current GameSave.
                        ScreenManager.Instance.GameSave.NewGame = false;
                    }


                    FadeBehavior.ApplyFadeBehavior("Main Menu");
                }
                catch(Exception f)
                {
                    // Failures from finishing the container open, from the file checks or from the
                    // fade land here and are written to the console first.
                    System.Console.WriteLine(f.ToString());

                    //error dialog
                    StorageSelectorFactory ssf = new StorageSelectorFactory();
                    ssf.NextScreen = "Main Menu";
                    ssf.PrevScreen = current;
                    ScreenFactoryMgr.Instance.Register("Storage", ssf);

                    YNDialogFactory ynf = new YNDialogFactory();
                    YNDialogDescription ynd = new YNDialogDescription();
                    ynd.PrevScreen = current;
                    ynd.Question = "Error reading storage device. Game progress will not be saved. Would you like to select a different storage device?";
                    ynd.DrawOrder = 10000;
                    YNDialogBehaviorDescription yndbd = new YNDialogBehaviorDescription();
                    yndbd.YesScreen = "Storage";
                    yndbd.NoScreen = "Main Menu";
                    ynf.DialogDescription = ynd;
                    ynf.BehaviorDescription = yndbd;
                    // Unlike the other dialogs here, this one is built by YNDialogFactory from the
                    // two descriptions instead of being assembled by hand.
                    Integrity.Screen.Screen s = ynf.CreateScreen();
                    ScreenManager.Instance.NextUpdateScreen = s;
                    return;

                }
                storageContainerResult = null;
            }
        }

        /// <summary>
        /// Does no storage work itself: it records the result and sets UpdateFlag so the next
        /// Update can finish the step.
        /// </summary>
        public void StorageDeviceCallback(IAsyncResult result)
        {
            storageDeviceResult = result;
            UpdateFlag = true;
        }

        /// <summary>
        /// Same pattern as StorageDeviceCallback, for the container open.
        /// </summary>
        public void OpenStorageContainerCallback(IAsyncResult result)
        {
            storageContainerResult = result;
            UpdateFlag = true;
        }
    }
}
