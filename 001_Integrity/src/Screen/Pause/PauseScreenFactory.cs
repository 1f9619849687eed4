using System.Linq;
using Integrity.Screen;
using Microsoft.Xna.Framework;

namespace Integrity.Screen.Pause
{
    /// <summary>
    /// Builds the pause screen and its behavior. The behavior is filled from the menu items that
    /// the screen creates while it initializes.
    /// </summary>
    public class PauseScreenFactory : ScreenFactory
    {
        protected override Screen ConstructScreen()
        {
            PauseScreenDescription description = new PauseScreenDescription();
            description.BackgroundImageName = "Textures/BackgroundImage";
            PauseScreen screen = new PauseScreen();
            ScreenManager.Instance.NextUpdateScreen = screen;
            // Screen.Initialize() will need to call Load on all AnimateComponents
            // We have to be careful to set NextUpdateScreen so that those
            // components are added to the new screen instead of the old one.
            screen.Initialize(description);

            // This must come after Initialize, because the menu backgrounds, labels, back button
            // and arrows are read back from the initialized screen.
            PauseScreenBehaviorDescription pauseScreenBehaviorDescription = new PauseScreenBehaviorDescription();
            // These lists came back from screen initialize
            pauseScreenBehaviorDescription.MenuBackgrounds = screen.MenuBackgrounds;
            pauseScreenBehaviorDescription.MenuLabels = screen.MenuLabels;
            pauseScreenBehaviorDescription.BackButtonDescription = screen.BackButton;
            pauseScreenBehaviorDescription.UpArrow = screen.UpArrow;
            pauseScreenBehaviorDescription.DownArrow = screen.DownArrow;
            PauseScreenBehavior pauseScreenBehavior = new PauseScreenBehavior();
            pauseScreenBehavior.Initialize(pauseScreenBehaviorDescription);
            screen.Add(pauseScreenBehavior);

            return screen;
        }
    }
}
