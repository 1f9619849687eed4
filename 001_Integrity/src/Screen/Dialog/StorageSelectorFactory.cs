/*
 * Builds a dialog-box screen that hosts a storage selector behavior. PrevScreen goes to both the
 * dialog and the selector, and NextScreen goes only to the selector. ConstructScreen makes the
 * dialog the screen manager's next update screen before it initializes the dialog, then creates
 * the selector and adds it to the dialog.
 */
namespace Integrity.Screen.Dialog
{
    using AI;
    using AI.Menu;
    
    public class StorageSelectorFactory : ScreenFactory
    {
        public string NextScreen;
        public Screen PrevScreen;

        public StorageSelectorFactory()
        {
            // Marks screens from this factory as dialog boxes.
            IsDialogBox = true;            
        }

        protected override Screen ConstructScreen()
        {
            DialogBoxDescription dialogDescription = new DialogBoxDescription();
            dialogDescription.PrevScreen = PrevScreen;
            // The popup sound is turned off for this dialog.
            dialogDescription.PlayPopupSound = false;            
            DialogBox dialogBox = new DialogBox();            
            // Set before the dialog is initialized and before the selector is added to it.
            ScreenManager.Instance.NextUpdateScreen = dialogBox;
            dialogBox.Initialize(dialogDescription);            
            StorageSelectorBehaviorDescription description = new StorageSelectorBehaviorDescription();
            description.NextScreen = NextScreen;
            description.PrevScreen = PrevScreen;
            StorageSelectorBehavior selectorBehavior = new StorageSelectorBehavior();
            selectorBehavior.Initialize(description);
            dialogBox.Add(selectorBehavior);
            return dialogBox;
        }
    }
}
