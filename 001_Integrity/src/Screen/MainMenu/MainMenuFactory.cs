/*
 * Builds the main menu. It creates and initializes the menu screen with its background texture,
 * then builds a menu behavior wired to the screen's backgrounds, labels and buttons and adds it to
 * the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Component;
using Integrity.Screen.Play;
using Integrity.Cluster;
using Integrity.AI;
using Microsoft.Xna.Framework.Audio;
using Integrity.Input;
using Microsoft.Xna.Framework.Input;
using Integrity.Collision;
using Integrity.Screen;
using Integrity.GameMap;
using Microsoft.Xna.Framework.Content;
using Integrity.Work;

namespace Integrity.Screen.MainMenu
{
    public class MainMenuFactory : ScreenFactory
    {
        protected override Screen ConstructScreen()
        {
            MainMenuDescription desc = new MainMenuDescription();
            desc.BackgroundImageName = "Textures/BackgroundImage";
            MainMenuScreen m = new MainMenuScreen();
            ScreenManager.Instance.NextUpdateScreen = m;
            m.Initialize(desc);

            MainMenuBehaviorDescription mmbd = new MainMenuBehaviorDescription();
            // These fields are read from the screen after m.Initialize, so the behavior gets
            // whatever that call left in them.
            mmbd.MenuBackgrounds = m.MenuBackgrounds;
            mmbd.MenuLabels = m.MenuLabels;
            mmbd.BackButtonDescription = m.BackButton;
            mmbd.UpArrowDescription = m.UpArrow;
            mmbd.DownArrowDescription = m.DownArrow;
            MainMenuBehavior mmb = new MainMenuBehavior();
            mmb.Initialize(mmbd);

            m.Add(mmb);

            return m;
        }
    }
}
