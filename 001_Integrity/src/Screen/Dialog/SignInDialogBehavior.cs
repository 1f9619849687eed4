/*
 * Opens the sign-in guide once and, after it closes, fades to the next screen if the primary
 * player is signed in or to "Main Menu" if not.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Integrity.AI;
using Integrity.AI.Menu;
using Integrity.Input;
using Integrity.Screen.Transition;

namespace Integrity.Screen.Dialog {
    public class SignInDialogBehavior : Behavior { 
        private Boolean guideOpenned = false;
        private SignInDialogBehaviorDescription signInDialogBehaviorDescription {
            get { return (SignInDialogBehaviorDescription)Description; }
        }
        Boolean firstTime = true;

        public SignInDialogBehavior() {
            Description = new SignInDialogBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription bd) {
            base.Initialize(bd);
            UpdateFlag = true;
        }

        public override void Update() {
            base.Update();
            // The guide is requested only when it is not already showing, and only on the first
            // such update.
            if (firstTime && !Guide.IsVisible) {
                Guide.ShowSignIn(1, false);
                firstTime = false;
            }
            if (Guide.IsVisible) {
                // Remembers that the guide appeared, so the closed-guide check below cannot fire
                // before it has opened.
                guideOpenned = true;
            }
            if (guideOpenned && !Guide.IsVisible) {
                SignedInGamer gamer = Gamer.SignedInGamers[ScreenManager.Instance.PrimaryPlayerIndex];
                if (gamer == null) {
                    FadeBehavior.ApplyFadeBehavior("Main Menu");
                } else {
                    FadeBehavior.ApplyFadeBehavior(signInDialogBehaviorDescription.NextScreen);
                }
            } else {
                // UpdateFlag is set again only while still waiting; after a fade starts it is left
                // as is.
                UpdateFlag = true;
            }
        }
    }
}
