/*
 * Holds the settings for a fog transition: start and end fog values and a duration. Copy takes
 * them from another description of the same type.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace Integrity.AI.Draw3D
{
    public class FogTransitionBehaviorDescription : BehaviorDescription
    {
        public float FogStartTransition;
        public float FogEndTransition;
        /// <summary>
        /// Defaults to 20 seconds.
        /// </summary>
        public TimeSpan Duration = new TimeSpan(0,0,20);

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            FogTransitionBehaviorDescription d = (FogTransitionBehaviorDescription)bd;
            FogStartTransition = d.FogStartTransition;
            FogEndTransition = d.FogEndTransition;
            Duration = d.Duration;
        }
    }
}
