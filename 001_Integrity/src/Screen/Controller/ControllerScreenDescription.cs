/*
 * Screen description naming a background image and a controller image; Copy takes both names from
 * the source after the base fields.
 */
using System;

namespace Integrity.Screen.Controller
{
    public class ControllerScreenDescription : GameScreenDescription
    {
        public String BackgroundImage;
        public String ControllerImage;

        public override void Copy(GameScreenDescription gsd)
        {
            base.Copy(gsd);

            ControllerScreenDescription bg = (ControllerScreenDescription)gsd;

            BackgroundImage = bg.BackgroundImage;
            ControllerImage = bg.ControllerImage;
        }
    }
}
