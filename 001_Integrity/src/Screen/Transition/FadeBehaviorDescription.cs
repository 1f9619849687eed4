/*
 * Fade transition settings: a color, a fade time, a draw order, a target screen name and a screen
 * reference, all taken over by Copy.
 */
using System;
using Integrity.AI;
using Microsoft.Xna.Framework;

namespace Integrity.Screen.Transition
{
    public class FadeBehaviorDescription : BehaviorDescription
    {
        public Color Color;
        /// <summary>
        /// 500000 ticks at 100 ns each is 0.05 seconds.
        /// </summary>
        public TimeSpan FadeTime = new TimeSpan(500000);
        public int DrawOrder = 1000000;
        public string ToScreen;
        /// <summary>
        /// Copy shares this screen reference; the screen itself is not copied.
        /// </summary>
        public GameScreen DisposeScreen;

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            FadeBehaviorDescription fbd = (FadeBehaviorDescription)bd;
            Color = fbd.Color;
            FadeTime = fbd.FadeTime;
            ToScreen = fbd.ToScreen;
            DrawOrder = fbd.DrawOrder;
            DisposeScreen = fbd.DisposeScreen;
        }
    }
}
