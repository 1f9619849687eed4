/*
 * Builds the options screen in two stages. First a description with the background image and
 * unfocused colors initializes the screen. Then a behavior description is filled with the screen's
 * buttons, labels, sliders, value backgrounds and arrows, plus the focus colors and the screen to
 * return to. The behavior built from that description is added to the screen, and the screen is
 * returned.
 */
using Microsoft.Xna.Framework;
using Integrity.AI;
using Integrity.Component;

namespace Integrity.Screen.Options
{
    /// <summary>
    /// Factory class to construct the options screen
    /// </summary>
    public class OptionsScreenFactory : ScreenFactory
    {
        /// <summary>
        /// Handed to the behavior as PreviousScreen when ConstructScreen runs, so it must be set
        /// before the screen is constructed.
        /// </summary>
        public string BackScreen;

        /// <summary>
        /// Construct a new options screen
        /// </summary>
        /// <returns>Options Screen</returns>
        protected override Screen ConstructScreen()
        {
            // Simple text menu
            OptionsScreenDescription osd = new OptionsScreenDescription();
            osd.BackgroundImageName = "Textures/BackgroundImage";

            // Unfocused text and graphics use an alpha of 100 out of 255, so they are drawn partly
            // transparent.
            osd.UnfocusTextColor = new Color(50, 50, 50, 100);
            osd.UnfocusGraphicColor = new Color(114, 86, 56, 100);

            OptionsScreen os = new OptionsScreen();

            // Options screen is the next update screen
            ScreenManager.Instance.NextUpdateScreen = os;

            // The control fields copied into the behavior description below are read only after
            // this call, so they hold whatever Initialize set up on the screen.
            os.Initialize(osd);

            // Behavior
            OptionsScreenBehaviorDescription osbd = new OptionsScreenBehaviorDescription();
            osbd.FocusTextColor = Color.White;
            osbd.FocusImageColor = new Color(219, 189, 163);

            // Each control the behavior works with is handed over from the screen one field at a
            // time. A control added to the screen needs a matching line here before the behavior
            // can see it.
            osbd.AButton = os.AButton;
            osbd.BButton = os.BButton;
            osbd.EffectsVolumeLabel = os.EffectsVolumeLabel;
            osbd.EffectsVolumeLabelBackground = os.EffectsVolumeLabelBackground;
            osbd.EffectsVolumeSlider = os.EffectsVolumeSlider;
            osbd.EffectsVolumeSliderPoint = os.EffectsVolumeSliderPoint;
            osbd.EffectsVolumeValueBackground = os.EffectsVolumeValueBackground;
            osbd.EffectsVolumeLeftArrow = os.EffectsVolumeLeftArrow;
            osbd.EffectsVolumeRightArrow = os.EffectsVolumeRightArrow;
            osbd.InvertYAxisLabel = os.InvertYAxisLabel;
            osbd.InvertYAxisLabelBackground = os.InvertYAxisLabelBackground;
            osbd.InvertYAxisValue = os.InvertYAxisValue;
            osbd.InvertYAxisValueBackground = os.InvertYAxisValueBackground;
            osbd.InvertYAxisLeftArrow = os.InvertYAxisLeftArrow;
            osbd.InvertYAxisRightArrow = os.InvertYAxisRightArrow;
            osbd.LookSensitivityLabel = os.LookSensitivityLabel;
            osbd.LookSensitivityLabelBackground = os.LookSensitivityLabelBackground;
            osbd.LookSensitivityValue = os.LookSensitivityValue;
            osbd.LookSensitivityValueBackground = os.LookSensitivityValueBackground;
            osbd.LookSensitivityLeftArrow = os.LookSensitivityLeftArrow;
            osbd.LookSensitivityRightArrow = os.LookSensitivityRightArrow;
            osbd.MusicVolumeLabel = os.MusicVolumeLabel;
            osbd.MusicVolumeLabelBackground = os.MusicVolumeLabelBackground;
            osbd.MusicVolumeSlider = os.MusicVolumeSlider;
            osbd.MusicVolumeSliderPoint = os.MusicVolumeSliderPoint;
            osbd.MusicVolumeValueBackground = os.MusicVolumeValueBackground;
            osbd.MusicVolumeLeftArrow = os.MusicVolumeLeftArrow;
            osbd.MusicVolumeRightArrow = os.MusicVolumeRightArrow;
            osbd.VoiceVolumeLabel = os.VoiceVolumeLabel;
            osbd.VoiceVolumeLabelBackground = os.VoiceVolumeLabelBackground;
            osbd.VoiceVolumeSlider = os.VoiceVolumeSlider;
            osbd.VoiceVolumeSliderPoint = os.VoiceVolumeSliderPoint;
            osbd.VoiceVolumeValueBackground = os.VoiceVolumeValueBackground;
            osbd.VoiceVolumeLeftArrow = os.VoiceVolumeLeftArrow;
            osbd.VoiceVolumeRightArrow = os.VoiceVolumeRightArrow;
            osbd.XButton = os.XButton;

            osbd.PreviousScreen = BackScreen;

            // The behavior is initialized with its filled description before it is added, so it is
            // never on the screen without its controls.
            OptionsScreenBehavior osb = new OptionsScreenBehavior();
            osb.Initialize(osbd);
            os.Add(osb);

            return os;
        }
    }
}
