/*
 * Builds the controller screen and registers it as ScreenManager's next update screen. It
 * initializes the screen with a background image and a controller image, then attaches a
 * ControllerScreenBehavior whose NextScreen is "Pause".
 */
using Integrity.Component;
using Integrity.AI;
using Integrity.Screen.Transition;
using Microsoft.Xna.Framework;
using Integrity.Screen.Dialog;
namespace Integrity.Screen.Controller
{
    public class ControllerScreenFactory : ScreenFactory
    {
        protected override Screen ConstructScreen()
        {
            ControllerScreen screen = new ControllerScreen();
            ScreenManager.Instance.NextUpdateScreen = screen;
            ControllerScreenDescription csd = new ControllerScreenDescription();
            csd.BackgroundImage = "Textures/BackgroundImage";
            csd.ControllerImage = "Textures/Controller/ControllerView";
            screen.Initialize(csd);
            ControllerScreenBehaviorDescription csbd = new ControllerScreenBehaviorDescription();
            // The behavior is handed the screen's own back-button container, so both work on the
            // same button settings.
            csbd.BackButtonDescription = screen.BackButtonDescription;
            csbd.NextScreen = "Pause";
            ControllerScreenBehavior csb1 = new ControllerScreenBehavior();
            csb1.Initialize(csbd);
            screen.Add(csb1);
            return screen;
        }
    }
}
