/*
 * Builds a trial-over screen with a background image and the configured text, and sets it as the
 * next update screen. It then attaches a behavior that uses the screen's A and B button
 * descriptions and the configured next screen. The screen is initialized first because the
 * behavior takes its button descriptions from it.
 */
namespace Integrity.Screen.TrialOver
{
    using Microsoft.Xna.Framework.Graphics;
    using Integrity.AI;

    public class TrialOverScreenFactory : ScreenFactory
    {
        public string Text;
        public string NextScreen;

        protected override Screen ConstructScreen()
        {
            TrialOverScreen tos = new TrialOverScreen();
            ScreenManager.Instance.NextUpdateScreen = tos;

            TrialOverDescription sd = new TrialOverDescription();
            sd.BackgroundImageName = "Textures/BackgroundImage";
            sd.Text = this.Text;
            tos.Initialize(sd);

            TrialOverBehaviorDescription tobd = new TrialOverBehaviorDescription();
            tobd.BButtonDescription = tos.BButtonDescription;
            tobd.AButtonDescription = tos.AButtonDescription;
            tobd.NextScreen = this.NextScreen;
            TrialOverBehavior tob = new TrialOverBehavior();
            tob.Initialize(tobd);
            tos.Add(tob);

            return tos;
        }
    }
}
