/*
 * A screen factory, flagged as a dialog box, that builds a DialogBox tied to PrevScreen with its
 * popup sound turned off. It then attaches a SignInDialogBehavior whose description carries the
 * NextScreen name, and returns the dialog.
 */
namespace Integrity.Screen.Dialog
{
    public class SignInDialogFactory : ScreenFactory
    {
        #region Public Properties

        public Screen PrevScreen;

        public string NextScreen;

        #endregion //Public Properties

        #region Constructors

        public SignInDialogFactory()
        {
            IsDialogBox = true;
        }

        #endregion //Constructors

        protected override Screen ConstructScreen()
        {
            DialogBoxDescription dd = new DialogBoxDescription();
            dd.PrevScreen = PrevScreen;
            dd.PlayPopupSound = false;
            DialogBox screen = new DialogBox();
            // The dialog is made the manager's next update screen before it is initialized and
            // before the behavior is added, so it is registered even while it is still being set
            // up.
            ScreenManager.Instance.NextUpdateScreen = screen;
            screen.Initialize(dd);
            SignInDialogBehaviorDescription sldd = new SignInDialogBehaviorDescription();
            sldd.NextScreen = NextScreen;
            SignInDialogBehavior sldb = new SignInDialogBehavior();
            sldb.Initialize(sldd);
            screen.Add(sldb);
            return screen;
        }

    }
}
