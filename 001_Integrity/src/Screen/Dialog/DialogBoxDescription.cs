/*
 * Holds settings shared by dialog screens: whether a popup sound plays, which is on by default,
 * and the screen the dialog was opened over. Copy adds both fields to the base copy.
 */
namespace Integrity.Screen.Dialog
{
    using Microsoft.Xna.Framework;

    public class DialogBoxDescription : GameScreenDescription
    {
        public bool PlayPopupSound = true;
        public Screen PrevScreen;

        public override void Copy(GameScreenDescription gsd)
        {
            base.Copy(gsd);
            DialogBoxDescription description = (DialogBoxDescription) gsd;
            this.PrevScreen = description.PrevScreen;
            this.PlayPopupSound = description.PlayPopupSound;
        }
    }
}
