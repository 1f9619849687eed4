using Integrity.AI;
using Integrity.Screen;
using Integrity.Screen.Transition;
using Integrity.Screen.Dialog;
using Microsoft.Xna.Framework.GamerServices;

namespace Integrity.Screen.Dialog
{
    /// <summary>
    /// Opens the marketplace guide for the primary player and, once the guide is closed, fades to
    /// the screen named by the description's NextScreen.
    /// </summary>
    public class UnlockDialogBehavior : Behavior
    {
        private bool showingGuide;

        public UnlockDialogBehavior()
        {
            Description = new UnlockDialogBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            // SignedInGamers returns null for a pad with nobody signed in, so the marketplace is
            // only opened for a signed-in gamer and when no other Guide overlay is already
            // showing. Either way the dialog moves on once no Guide is showing.
            SignedInGamer gamer = SignedInGamer.SignedInGamers[ScreenManager.Instance.PrimaryPlayerIndex];

            if (gamer != null && !Guide.IsVisible)
            {
                Guide.ShowMarketplace(ScreenManager.Instance.PrimaryPlayerIndex);
            }
            showingGuide = true;
            UpdateFlag = true;
        }

        public override void Update()
        {
            base.Update();
            // Guide.IsVisible is polled each update, and showingGuide is cleared so the fade is
            // applied only once after the guide closes.
            if (showingGuide)
            {
                if (!Guide.IsVisible)
                {
                    UnlockDialogBehaviorDescription udbd = (UnlockDialogBehaviorDescription)Description;
                    FadeBehavior.ApplyFadeBehavior(udbd.NextScreen);
                    showingGuide = false;
                }
            }

            UpdateFlag = true;
        }

    }
}
