/*
 * Carries an options screen's background image name and the colors for unfocused graphics and
 * text. Copy copies these three values after the base fields from another
 * OptionsScreenDescription, and the cast throws for any other type.
 */
using Microsoft.Xna.Framework; 

namespace Integrity.Screen.Options
{
    public class OptionsScreenDescription : GameScreenDescription
    {
        public string BackgroundImageName;

        public Color UnfocusGraphicColor;

        public Color UnfocusTextColor;

        public override void Copy(GameScreenDescription gsd)
        {
            base.Copy(gsd);

            OptionsScreenDescription osd =
                (OptionsScreenDescription)gsd;

            BackgroundImageName = osd.BackgroundImageName;
            UnfocusGraphicColor = osd.UnfocusGraphicColor;
            UnfocusTextColor = osd.UnfocusTextColor;
        }
    }
}
