/*
 * Builds the title screen with its background and title textures, then creates a title behavior
 * bound to the screen's start button description and adds it to that screen.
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
using LibNoise.Xna;

namespace Integrity.Screen.Title
{
    public class TitleScreenFactory : ScreenFactory
    {
        protected override Screen ConstructScreen()
        {
            TitleScreen t = new TitleScreen();

            ScreenManager.Instance.NextUpdateScreen = t;
            TitleScreenDescription desc = new TitleScreenDescription();
            desc.BackgroundImageName = "Textures/BackgroundImage";
            desc.TitleImageName = "Textures/TitleImage";
            t.Initialize(desc);

            TitleScreenBehavior tsb = new TitleScreenBehavior();
            TitleScreenBehaviorDescription tsbd = new TitleScreenBehaviorDescription();
            // Read after t.Initialize, so the behavior receives the start button description as
            // initialization left it.
            tsbd.StartButtonImageDescription = t.StartButtonDescription;
            tsb.Initialize(tsbd);

            t.Add(tsb);

            return t;
        }
    }
}
