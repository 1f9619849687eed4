/*
 * Builds a loading screen from a LoadScreenDescription: a background image, a loading caption near
 * the bottom-left of the title-safe area, and a spinner image to the right of the caption.
 * Initialize positions the caption and spinner using the viewport, the spinner texture size and
 * the measured caption. Both the spinner texture and "Fonts/Font18" are therefore loaded during
 * Initialize. Spinner exposes the spinner component's description container to other code.
 */
using System.Text;
using Integrity.Screen;
using Integrity.Component;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Integrity.Screen.Transition
{
    public class LoadScreen : GameScreen
    {
        #region Public Properties

        public ComponentDescriptionContainer Spinner
        { get { return spinnerImage.DescriptionContainer; } }

        private LoadScreenDescription LoadScreenDescription
        { get { return (LoadScreenDescription)Description; } }

        #endregion

        #region Private Properties

        ImageComponent backgroundImage;

        ImageComponent spinnerImage;

        StringComponent loadingString;

        #endregion

        #region Constructors

        public LoadScreen()
        {
            backgroundImage = new ImageComponent();
            spinnerImage = new ImageComponent();
            loadingString = new StringComponent();

            // Set here so that the cast in the LoadScreenDescription property finds a matching
            // type.
            Description = new LoadScreenDescription();
        }

        #endregion // Constructors

        #region Public Methods

        public override void Initialize(GameScreenDescription gsd)
        {
            base.Initialize(gsd);

            ImageDescription id = new ImageDescription();

            id.ImageName = LoadScreenDescription.BackgroundImage;

            backgroundImage.Initialize(id);
            // Only the background gets an explicit draw order; the caption and spinner keep
            // whatever order they start with.
            backgroundImage.DrawOrder = 100;

            Add(backgroundImage);

            Viewport viewport = Game.GraphicsDevice.Viewport;

            Texture2D spinnerTexture = Game.Content.Load<Texture2D>(LoadScreenDescription.SpinnerImage);

            SpriteFont font = Game.Content.Load<SpriteFont>("Fonts/Font18");

            StringDescription sd = new StringDescription();

            sd.FontName = "Fonts/Font18";
            sd.Text = new StringBuilder(LoadScreenDescription.LoadingName);

            sd.Position.X = viewport.TitleSafeArea.X + 20;
            // This lines up the caption's vertical centre with the spinner's centre. Example: a
            // safe-area bottom of 700, a spinner 64 tall and text 24 tall give Y = 700 - 32 - 12 -
            // 20 = 636, where 64 / 2 uses integer division.
            sd.Position.Y = viewport.TitleSafeArea.Y + viewport.TitleSafeArea.Height -
                spinnerTexture.Height / 2 - font.MeasureString(sd.Text).Y / 2f - 20;

            loadingString.Initialize(sd);

            Add(loadingString);

            // The same id is reused for the spinner, and only ImageName, Origin and Position are
            // changed for it.
            id.ImageName = LoadScreenDescription.SpinnerImage;

            // With the origin at the texture centre, Position marks the spinner's centre, which
            // matches the half-height offset used for the caption.
            id.Origin = new Vector2(spinnerTexture.Width/2, spinnerTexture.Height/2);
            // This puts the spinner's centre a full texture width plus 50 past the caption's right
            // end, which leaves a gap of half a width plus 50.
            id.Position.X = sd.Position.X + font.MeasureString(sd.Text).X +
                spinnerTexture.Width + 50;
            id.Position.Y = viewport.TitleSafeArea.Y + viewport.TitleSafeArea.Height -
                spinnerTexture.Height / 2 - 20;
            
            spinnerImage.Initialize(id);
            
            Add(spinnerImage);

        }

        #endregion // Public Methods
    }
}
