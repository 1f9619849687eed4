/*
 * Stores player-facing options such as axis inversion, look sensitivity, volumes, gama and whether
 * the HUD is shown, and derives an ambient grey color from the gama value. The constructor fills
 * in defaults through SetDefault. SetDefault reads the primary signed-in gamer's profile defaults
 * when a screen manager and such a gamer both exist. Setting Gama always recomputes AmbientColor,
 * so the two stay in step.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Integrity.Screen
{
    /// <summary>
    /// Class that holds playable options for the game, not game technical options
    /// </summary>
    public class GameDescription
    {
        public string GameName;
        public bool InvertedYAxis;
        public int LookSensitivity;
        public float MusicVolume;
        public float EffectsVolume;
        public float VoiceVolume;
        private int gama;
        public bool DisplayHUD;
        private Vector3 ambientColor;

        /// <summary>
        /// New Gama Setting
        /// </summary>
        public int Gama
        {
            get
            {
                return gama;
            }
            set
            {
                gama = value;
                UpdateAmbientColor();
            }
        }

        /// <summary>
        /// Ambient color to display
        /// </summary>
        public Vector3 AmbientColor
        {
            get
            {
                return ambientColor;
            }
        }

        public GameDescription()
        {
            // Runs before SetDefault, which computes the ambient color from Gama.
            ambientColor = new Vector3();
            SetDefault();
        }

        /// <summary>
        /// Setdefault game options
        /// </summary>
        public void SetDefault()
        {
            // Handle the defaults for the game mechanics
            if (ScreenManager.Instance != null &&
                Gamer.SignedInGamers[ScreenManager.Instance.PrimaryPlayerIndex] != null)
            {
                InvertedYAxis = Gamer.SignedInGamers[ScreenManager.Instance.PrimaryPlayerIndex].GameDefaults.InvertYAxis;
                ControllerSensitivity sensitivity = Gamer.SignedInGamers[ScreenManager.Instance.PrimaryPlayerIndex].GameDefaults.ControllerSensitivity;

                // Maps the profile's controller sensitivity to an index: High gives 0, Normal 1
                // and Low 2; any other value leaves LookSensitivity as it was.
                if (sensitivity == ControllerSensitivity.High)
                {
                    LookSensitivity = 0;
                }
                else if (sensitivity == ControllerSensitivity.Normal)
                {
                    LookSensitivity = 1;
                }
                else if (sensitivity == ControllerSensitivity.Low)
                {
                    LookSensitivity = 2;
                }
            }
            else
            {
                // With no screen manager, or no gamer signed in at the primary index, falls back
                // to no inversion and the middle sensitivity of 1.
                InvertedYAxis = false;
                LookSensitivity = 1;
            }

            MusicVolume = 1;
            EffectsVolume = 1f;
            VoiceVolume = 1.4f;
            Gama = 1;
            UpdateAmbientColor();
            DisplayHUD = true;
        }

        /// <summary>
        /// Update ambient color
        /// </summary>
        private void UpdateAmbientColor()
        {
            // Each channel is gama divided by ten in float arithmetic: the default gama of 1 gives
            // (0.1, 0.1, 0.1), and a gama of 5 gives (0.5, 0.5, 0.5).
            float greyScale = Gama;
            greyScale /= 10f;
            ambientColor = new Vector3(greyScale, greyScale, greyScale);
        }
    }
}
