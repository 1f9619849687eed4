/*
 * Yes/no dialog built on a menu child. Initialize turns its description's labels, backgrounds and
 * arrows into a MenuContainerBehaviorDescription and initializes the menu. AddChildren puts the
 * menu on screen and marks the optional yes and no events as processing. When the menu completes,
 * the focused index picks the yes or no path; that path switches screens and completes the
 * matching event, and then this behavior completes.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Integrity.Work;
using Integrity.Input;
using Integrity.Audio;
using Integrity.GameMap;
using Integrity.Component;
using Integrity.AI;
using Integrity.Screen.Transition;
using Integrity.AI.Menu;
using Integrity.Utils;
#endregion

namespace Integrity.Screen.Dialog
{
    public class YNDialogBehavior : Behavior
    {
        public YNDialogBehaviorDescription BehaviorDescription
        { get { return (YNDialogBehaviorDescription)Description; } }

        MenuContainerBehavior menuBehavior;
        StateChange menuBehaviorComplete;

        public YNDialogBehavior()
        {
            menuBehaviorComplete = new StateChange(MenuBehaviorComplete);
            menuBehavior = new MenuContainerBehavior();
            menuBehavior.Parent = this;
            // Registering ties the menu's completion to MenuBehaviorComplete.
            Register(menuBehavior, menuBehaviorComplete);
            Description = new YNDialogBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            MenuContainerBehaviorDescription de = new MenuContainerBehaviorDescription();
            // These containers and lists are passed by reference, not copied.
            de.BackgroundDescriptions = BehaviorDescription.MenuBackgrounds;
            de.TextDescriptions = BehaviorDescription.MenuLabels;
            de.UpArrowDescription = BehaviorDescription.UpArrow;
            de.DownArrowDescription = BehaviorDescription.DownArrow;
            de.MenuText = new List<string>();
            StringDescription s;
            // Each label's UpdateDescription must be a StringDescription. Its text becomes the
            // menu string at the same index, so labels Yes and No give MenuText [Yes, No].
            foreach (ComponentDescriptionContainer c in de.TextDescriptions)
            {
                s = (StringDescription)c.UpdateDescription;
                de.MenuText.Add(s.Text.ToString());
            }
            menuBehavior.Initialize(de);
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            screenService.Add(menuBehavior);

            // An event that is not chosen stays in PROCESSING_STATE; only the selected one is
            // moved to COMPLETE_STATE later.
            if (BehaviorDescription.YesEvent != null)
            { BehaviorDescription.YesEvent.StateEntity.State = WorkState.PROCESSING_STATE; }
            if (BehaviorDescription.NoEvent != null)
            { BehaviorDescription.NoEvent.StateEntity.State = WorkState.PROCESSING_STATE; }
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Remove(menuBehavior);
        }

        void MenuBehaviorComplete(IBehaviorChild child)
        {
            // Index 0 takes the yes path; any other index, such as 1, takes the no path.
            if (menuBehavior.BehaviorDescription.MenuInFocusIndex == 0)
            {
                // With FadeOnYes the screen change goes through FadeBehavior with DisposeScreen.
                // Otherwise the factory registered for YesScreen builds the next screen at once,
                // and it is set as NextUpdateScreen.
                if (BehaviorDescription.FadeOnYes)
                {
                    FadeBehavior.ApplyFadeBehavior(BehaviorDescription.YesScreen,
                        BehaviorDescription.DisposeScreen);
                }
                else
                {
                    ScreenManager.Instance.NextUpdateScreen =
                        ScreenFactoryMgr.Instance.Get(BehaviorDescription.YesScreen).CreateScreen();
                }

                if (BehaviorDescription.YesEvent != null)
                {
                    BehaviorDescription.YesEvent.StateEntity.State = WorkState.COMPLETE_STATE;
                    // Flags the event's parent for update after its state changes.
                    BehaviorDescription.YesEvent.Parent.UpdateFlag = true;
                }
            }
            else
            {
                if (BehaviorDescription.FadeOnNo)
                {
                    FadeBehavior.ApplyFadeBehavior(BehaviorDescription.NoScreen,
                        BehaviorDescription.DisposeScreen);
                }
                else
                {
                    ScreenManager.Instance.NextUpdateScreen =
                        ScreenFactoryMgr.Instance.Get(BehaviorDescription.NoScreen).CreateScreen();
                }   
                
                if (BehaviorDescription.NoEvent != null)
                {
                    BehaviorDescription.NoEvent.StateEntity.State = WorkState.COMPLETE_STATE;
                    BehaviorDescription.NoEvent.Parent.UpdateFlag = true;
                }       
            }
            // Completes this behavior only after the screen change and the event are set up.
            Complete();
        }
    }
}
