/*
 * Settings for the credits behavior: the screen name to fade to and the back button's image
 * container, which Copy shares by reference.
 */
using Integrity.AI;
using Integrity.Component;
namespace Integrity.Screen.Credits {
    public class CreditsScreenBehaviorDescription : BehaviorDescription {
        public string NextScreen;
        public ComponentDescriptionContainer BackButtonDescription;
        
        public override void Copy(BehaviorDescription bd) {
            base.Copy(bd);
            CreditsScreenBehaviorDescription csbD = (CreditsScreenBehaviorDescription)bd;
            NextScreen = csbD.NextScreen;
            BackButtonDescription = csbD.BackButtonDescription;
        }
    }
}
