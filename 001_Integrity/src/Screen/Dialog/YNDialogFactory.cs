/*
 * Builds a yes/no dialog screen together with its behavior. ConstructScreen makes the new dialog
 * the next screen to update, initializes it from DialogDescription, then fills BehaviorDescription
 * with the dialog's menu and arrow containers before initializing the behavior from it and adding
 * it to the screen.
 */
using Microsoft.Xna.Framework;
using Integrity.AI;
using Integrity.Screen.Transition;
using Integrity.Component;
using Integrity.Work;

namespace Integrity.Screen.Dialog {
    public class YNDialogFactory : ScreenFactory { 
        public YNDialogDescription DialogDescription;
        public YNDialogBehaviorDescription BehaviorDescription;

        public YNDialogFactory() : base() {
            IsDialogBox = true;
        }
        protected override Screen ConstructScreen() {
            YNDialog s = new YNDialog();
            ScreenManager.Instance.NextUpdateScreen = s;
            s.Initialize(DialogDescription);
            YNDialogBehavior ynB = new YNDialogBehavior();
            // The factory's BehaviorDescription is changed in place, so it keeps the containers of
            // the last dialog built.
            BehaviorDescription.MenuBackgrounds = s.MenuBackgrounds;
            BehaviorDescription.MenuLabels = s.MenuLabels;
            BehaviorDescription.UpArrow = s.UpArrow;
            BehaviorDescription.DownArrow = s.DownArrow;
            ynB.Initialize(BehaviorDescription);

            s.Add(ynB);
            return s;
        }
    }
    
}
