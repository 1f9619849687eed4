using Integrity.AI;

namespace Integrity.Screen.Dialog
{
    /// <summary>
    /// Builds the unlock dialog over the previous screen and sends the user to NextScreen
    /// afterward.
    /// </summary>
    public class UnlockDialogFactory : ScreenFactory
    {
        /// <summary>
        /// The screen to return to after this dialog is completed.
        /// </summary>
        public Screen PreviousScreen;

        /// <summary>
        /// The screen to go to if the user selects to save the file.
        /// </summary>
        public string NextScreen;

        /// <summary>
        /// The constructor.
        /// </summary>
        public UnlockDialogFactory() : base()
        {
            //Ensure the dialog box is on top of other screens.
            IsDialogBox = true;
        }

        /// <summary>
        /// Return a new instance of a DialogBox  after setting it and its
        /// description up to blur the previous screen and wait for a
        /// user input event (button press).
        /// </summary>
        /// <returns>New Dialog Box</returns>
        protected override Screen ConstructScreen()
        {
            // The popup sound is turned off for this dialog.
            DialogBoxDescription dbDesc = new DialogBoxDescription();
            dbDesc.PrevScreen = PreviousScreen;
            dbDesc.PlayPopupSound = false;
            DialogBox db = new DialogBox();
            // The dialog becomes the next update screen before it is initialized.
            ScreenManager.Instance.NextUpdateScreen = db;
            db.Initialize(dbDesc);

            UnlockDialogBehaviorDescription dbbd = new UnlockDialogBehaviorDescription();
            dbbd.NextScreen = NextScreen;
            UnlockDialogBehavior dbb = new UnlockDialogBehavior();
            // NextScreen must be set before CreateScreen runs, because it is copied here.
            dbb.Initialize(dbbd);
            db.Add(dbb);

            return db;
        }
    }
}
