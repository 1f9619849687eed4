/*
 * Holds the background image, spinner image and loading name for a load screen. Copy copies the
 * base fields and then these three strings, and the cast requires the source to be a
 * LoadScreenDescription.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Integrity.Screen.Transition
{
    public class LoadScreenDescription : GameScreenDescription
    {
        public string BackgroundImage;
        public string SpinnerImage;
        public string LoadingName;
        public override void Copy(GameScreenDescription gsd)
        {
            base.Copy(gsd);
            LoadScreenDescription lsd = (LoadScreenDescription)gsd;
            this.BackgroundImage = lsd.BackgroundImage;
            this.SpinnerImage = lsd.SpinnerImage;
            this.LoadingName = lsd.LoadingName;

        }
    }
}
