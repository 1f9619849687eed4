using System.Linq;
using Microsoft.Xna.Framework;
using Integrity.AI;
using Integrity.Component;
using Integrity.AI.Menu;
using Integrity.Screen.MainMenu;

namespace Integrity.Screen.Credits
{
    /// <summary>
    /// This class models the logic required to build the credits screen,
    /// including the credit behavior (for processing a button response to
    /// return from the credits screen).
    /// </summary>
    public class CreditsScreenFactory : ScreenFactory
    {
        /// <summary>
        /// This method is factored out as the loading repository will call it
        /// from within another thread.
        /// </summary>
        /// <returns>A new credit screen.</returns>
        protected override Screen ConstructScreen()
        {
            //Construct the screen easily since it's basically a shell for the components.
            CreditsScreen cs = new CreditsScreen();
            // The screen becomes the next update screen before Initialize runs, as the other
            // factories also do.
            ScreenManager.Instance.NextUpdateScreen = cs;
            CreditsScreenDescription csd = new CreditsScreenDescription();
            csd.BackgroundImageName = "Textures/BackgroundImage";       //Eventually default.
            cs.Initialize(csd);

            //Construct the behavior and give it the button press and register the Main Menu Screen
            //as the screen transition to return to.
            CreditsScreenBehaviorDescription csbd = new CreditsScreenBehaviorDescription();
            // The behavior shares the screen's back button description so it can animate that
            // button.
            csbd.BackButtonDescription = cs.BackButtonDescription;

            // A new main menu factory is registered each time, so returning builds a new menu.
            ScreenFactoryMgr.Instance.Register("Main Menu", new MainMenuFactory());
            csbd.NextScreen = "Main Menu";

            CreditsScreenBehavior csb = new CreditsScreenBehavior();
            csb.Initialize(csbd);
            cs.Add(csb);

            return cs;
        }
    }
}
