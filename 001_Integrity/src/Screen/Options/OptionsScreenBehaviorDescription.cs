/*
 * Settings for the options screen behavior: one description container per on-screen element,
 * grouped into five rows (invert Y axis, look sensitivity, and music, effects and voice volume),
 * plus three button containers, three focus colors and a previous screen name. Copy takes over all
 * 40 of these fields from another description of the same type. Containers are copied as
 * references, so after Copy both descriptions point at the same container objects.
 */
using Integrity.AI;
using Microsoft.Xna.Framework;
using Integrity.Component;

namespace Integrity.Screen.Options
{
    public class OptionsScreenBehaviorDescription : BehaviorDescription
    {
        /// <summary>
        /// The first two rows use six containers each: label and value with their backgrounds, plus
        /// left and right arrows.
        /// </summary>
        public ComponentDescriptionContainer InvertYAxisLabelBackground;
        public ComponentDescriptionContainer InvertYAxisLabel;
        public ComponentDescriptionContainer InvertYAxisValueBackground;
        public ComponentDescriptionContainer InvertYAxisValue;
        public ComponentDescriptionContainer InvertYAxisLeftArrow;
        public ComponentDescriptionContainer InvertYAxisRightArrow;

        public ComponentDescriptionContainer LookSensitivityLabelBackground;
        public ComponentDescriptionContainer LookSensitivityLabel;
        public ComponentDescriptionContainer LookSensitivityValueBackground;
        public ComponentDescriptionContainer LookSensitivityValue;
        public ComponentDescriptionContainer LookSensitivityLeftArrow;
        public ComponentDescriptionContainer LookSensitivityRightArrow;

        /// <summary>
        /// The three volume rows use seven containers each: a slider and a slider point stand where
        /// the other rows have a single value container.
        /// </summary>
        public ComponentDescriptionContainer MusicVolumeLabelBackground;
        public ComponentDescriptionContainer MusicVolumeLabel;
        public ComponentDescriptionContainer MusicVolumeValueBackground;
        public ComponentDescriptionContainer MusicVolumeSlider;
        public ComponentDescriptionContainer MusicVolumeSliderPoint;
        public ComponentDescriptionContainer MusicVolumeLeftArrow;
        public ComponentDescriptionContainer MusicVolumeRightArrow;

        public ComponentDescriptionContainer EffectsVolumeLabelBackground;
        public ComponentDescriptionContainer EffectsVolumeLabel;
        public ComponentDescriptionContainer EffectsVolumeValueBackground;
        public ComponentDescriptionContainer EffectsVolumeSlider;
        public ComponentDescriptionContainer EffectsVolumeSliderPoint;
        public ComponentDescriptionContainer EffectsVolumeLeftArrow;
        public ComponentDescriptionContainer EffectsVolumeRightArrow;

        public ComponentDescriptionContainer VoiceVolumeLabelBackground;
        public ComponentDescriptionContainer VoiceVolumeLabel;
        public ComponentDescriptionContainer VoiceVolumeValueBackground;
        public ComponentDescriptionContainer VoiceVolumeSlider;
        public ComponentDescriptionContainer VoiceVolumeSliderPoint;
        public ComponentDescriptionContainer VoiceVolumeLeftArrow;
        public ComponentDescriptionContainer VoiceVolumeRightArrow;

        /// <summary>
        /// Containers for the A, X and B buttons, copied like the row containers.
        /// </summary>
        public ComponentDescriptionContainer AButton;
        public ComponentDescriptionContainer XButton;
        public ComponentDescriptionContainer BButton;

        /// <summary>
        /// FocusImageColor and FocusTextColor start as default(Color), with all channels zero,
        /// while FocusArrowColor starts as white; Copy overwrites all three.
        /// </summary>
        public Color FocusImageColor;
        public Color FocusTextColor;
        public Color FocusArrowColor = Color.White;

        /// <summary>
        /// Screen name; stays null until set directly or taken over by Copy.
        /// </summary>
        public string PreviousScreen;

        /// <summary>
        /// A field added to this class needs its own assignment here, or Copy leaves it at the
        /// target's current value. The cast throws InvalidCastException if bd is another behavior
        /// type, and a null bd passes the cast and then throws NullReferenceException on the first
        /// field read.
        /// </summary>
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);

            OptionsScreenBehaviorDescription osbd = (OptionsScreenBehaviorDescription)bd;

            // No container is cloned, so a change made through one description's container shows
            // up through the other.
            InvertYAxisLabelBackground = osbd.InvertYAxisLabelBackground;
            InvertYAxisLabel = osbd.InvertYAxisLabel;
            InvertYAxisValueBackground = osbd.InvertYAxisValueBackground;
            InvertYAxisValue = osbd.InvertYAxisValue;
            InvertYAxisLeftArrow = osbd.InvertYAxisLeftArrow;
            InvertYAxisRightArrow = osbd.InvertYAxisRightArrow;

            LookSensitivityLabelBackground = osbd.LookSensitivityLabelBackground;
            LookSensitivityLabel = osbd.LookSensitivityLabel;
            LookSensitivityValueBackground = osbd.LookSensitivityValueBackground;
            LookSensitivityValue = osbd.LookSensitivityValue;
            LookSensitivityLeftArrow = osbd.LookSensitivityLeftArrow;
            LookSensitivityRightArrow = osbd.LookSensitivityRightArrow;

            MusicVolumeLabelBackground = osbd.MusicVolumeLabelBackground;
            MusicVolumeLabel = osbd.MusicVolumeLabel;
            MusicVolumeValueBackground = osbd.MusicVolumeValueBackground;
            MusicVolumeSlider = osbd.MusicVolumeSlider;
            MusicVolumeSliderPoint = osbd.MusicVolumeSliderPoint;
            MusicVolumeLeftArrow = osbd.MusicVolumeLeftArrow;
            MusicVolumeRightArrow = osbd.MusicVolumeRightArrow;

            EffectsVolumeLabelBackground = osbd.EffectsVolumeLabelBackground;
            EffectsVolumeLabel = osbd.EffectsVolumeLabel;
            EffectsVolumeValueBackground = osbd.EffectsVolumeValueBackground;
            EffectsVolumeSlider = osbd.EffectsVolumeSlider;
            EffectsVolumeSliderPoint = osbd.EffectsVolumeSliderPoint;
            EffectsVolumeLeftArrow = osbd.EffectsVolumeLeftArrow;
            EffectsVolumeRightArrow = osbd.EffectsVolumeRightArrow;

            VoiceVolumeLabelBackground = osbd.VoiceVolumeLabelBackground;
            VoiceVolumeLabel = osbd.VoiceVolumeLabel;
            VoiceVolumeValueBackground = osbd.VoiceVolumeValueBackground;
            VoiceVolumeSlider = osbd.VoiceVolumeSlider;
            VoiceVolumeSliderPoint = osbd.VoiceVolumeSliderPoint;
            VoiceVolumeLeftArrow = osbd.VoiceVolumeLeftArrow;
            VoiceVolumeRightArrow = osbd.VoiceVolumeRightArrow;

            AButton = osbd.AButton;
            XButton = osbd.XButton;
            BButton = osbd.BButton;

            // Color is a struct, so the three colors are copied by value and stay independent
            // after Copy.
            FocusImageColor = osbd.FocusImageColor;
            FocusTextColor = osbd.FocusTextColor;
            FocusArrowColor = osbd.FocusArrowColor;
            PreviousScreen = osbd.PreviousScreen;
        }
    }
}
