/*
 * Holds the settings a button-press behavior is initialized with: the image container to animate,
 * a sound name, and how long the scale and highlight steps last.
 */
using System;
using Integrity.Input;
using Integrity.Utils;

namespace Integrity.AI.Menu
{
    public class ButtonPressBehaviorDescription : BehaviorDescription
    {
        public Integrity.Component.ComponentDescriptionContainer ImageDescriptionContainer;
        public string SoundName;
        /// <summary>
        /// TimeSpan counts 100-nanosecond ticks, so 1,000,000 ticks is 0.1 seconds.
        /// </summary>
        public TimeSpan ButtonScaleDuration = new TimeSpan(1000000);
        /// <summary>
        /// 2,000,000 ticks is 0.2 seconds.
        /// </summary>
        public TimeSpan ButtonHighlightDuration = new TimeSpan(2000000);

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            // The cast throws InvalidCastException unless the source is a
            // ButtonPressBehaviorDescription.
            ButtonPressBehaviorDescription bfd = (ButtonPressBehaviorDescription)bd;
            ImageDescriptionContainer = bfd.ImageDescriptionContainer;
            SoundName = bfd.SoundName;
            ButtonScaleDuration = bfd.ButtonScaleDuration;
            ButtonHighlightDuration = bfd.ButtonHighlightDuration;
        }
    }
}
