/*
 * Settings for a yes/no dialog behavior: the menu backgrounds, labels and arrows to drive, the
 * screen to go to for each answer, whether each answer fades, optional work events, and a screen
 * to dispose. Both fade flags default to true.
 */
using System;
using System.Collections.Generic;
using Integrity.AI;
using Integrity.Work;
using Integrity.Component;
using Microsoft.Xna.Framework;
namespace Integrity.Screen.Dialog {
    public class YNDialogBehaviorDescription : BehaviorDescription {
        public List<ComponentDescriptionContainer> MenuBackgrounds;
        public List<ComponentDescriptionContainer> MenuLabels;
        public ComponentDescriptionContainer UpArrow;
        public ComponentDescriptionContainer DownArrow;
        public string YesScreen;
        public string NoScreen;
        public Boolean FadeOnYes = true;
        public Boolean FadeOnNo = true;
        public WorkEvent YesEvent;
        public WorkEvent NoEvent;
        public GameScreen DisposeScreen;
        public override void Copy(BehaviorDescription bd) {
            base.Copy(bd);
            YNDialogBehaviorDescription ynBD = (YNDialogBehaviorDescription)bd;
            // Every field is assigned by reference, so the lists and containers stay shared with
            // the source description.
            MenuBackgrounds = ynBD.MenuBackgrounds;
            MenuLabels = ynBD.MenuLabels;
            YesScreen = ynBD.YesScreen;
            NoScreen = ynBD.NoScreen;
            YesEvent = ynBD.YesEvent;
            NoEvent = ynBD.NoEvent;
            DisposeScreen = ynBD.DisposeScreen;
            FadeOnYes = ynBD.FadeOnYes;
            FadeOnNo = ynBD.FadeOnNo;
            UpArrow = ynBD.UpArrow;
            DownArrow = ynBD.DownArrow;
            
        }
    }
}
