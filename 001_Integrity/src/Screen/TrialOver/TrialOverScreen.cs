/*
 * Builds the screen shown when a trial is over. It shows a background image, the description's
 * text centred on the viewport, and at the bottom-right of the title-safe area a "Return to Main
 * Menu" label with a B button image, plus a "Purchase" label with an A button image further left.
 * The layout runs right to left: each element is placed from the position of the one set just
 * before it, so the order of steps in Initialize matters. The two button properties expose the
 * button components' description containers.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Screen;
using Integrity.Component;
using Integrity.AI;

namespace Integrity.Screen.TrialOver
{
    public class TrialOverScreen : GameScreen
    {
        #region Public Properties

        public ComponentDescriptionContainer AButtonDescription
        {
            get { return aButton.DescriptionContainer; }
        }

        public ComponentDescriptionContainer BButtonDescription
        {
            get { return bButton.DescriptionContainer; }
        }

        public TrialOverDescription TrialOverDescription
        { get { return (TrialOverDescription)Description; } }


        #endregion //Public Properties

        #region Private Properties

        ImageComponent aButton;
        StringComponent purchaseLabel;
        ImageComponent bButton;
        StringComponent mainMenuLabel;
        StringComponent text;
        ImageComponent backgroundImage;

        #endregion //private Properties

        #region Constructors

        public TrialOverScreen()
        {
            Description = new TrialOverDescription();
            aButton = new ImageComponent();
            purchaseLabel = new StringComponent();
            bButton = new ImageComponent();
            mainMenuLabel = new StringComponent();
            text = new StringComponent();
            backgroundImage = new ImageComponent();

        }

        #endregion //Constructors

        #region Public Methods

        public override void Initialize(GameScreenDescription gsd)
        {
            base.Initialize(gsd);

            ImageDescription id = new ImageDescription();

            id.Position = Vector2.Zero;
            id.ImageName = TrialOverDescription.BackgroundImageName;
            id.Scale = Vector2.One;
            id.Origin = Vector2.Zero;
            // A new ImageComponent replaces the instance created in the constructor.
            backgroundImage = new ImageComponent();
            backgroundImage.Initialize(id);
            backgroundImage.DrawOrder = 100;
            Add(backgroundImage);

            SpriteFont font = Game.Content.Load<SpriteFont>("Fonts/Font18");
            // The text is measured in Fonts/Font18 and centred by moving its top-left back by half
            // its size. Example: a 1280x720 viewport and a 400x30 text give a position of (440,
            // 345).
            Vector2 size = font.MeasureString(TrialOverDescription.Text);

            Viewport viewport = Game.GraphicsDevice.Viewport;

            Vector2 center = new Vector2(viewport.Width / 2, viewport.Height / 2);

            StringDescription sd = new StringDescription();

            sd.Position.X = center.X - size.X / 2;
            sd.Position.Y = center.Y - size.Y / 2;

            sd.Text = new StringBuilder(TrialOverDescription.Text);

            text.Initialize(sd);
            Add(text);

            // From here sd is reused for each label, changed after the previous Initialize call.
            sd.FontName = "Fonts/Font14";
            sd.Text = new StringBuilder("Return to Main Menu");
            sd.Color = Color.White;
            font = Game.Content.Load<SpriteFont>(sd.FontName);
            // Right-aligns the label so it ends 20 pixels inside the right and bottom edges of the
            // title-safe area.
            sd.Position.X = viewport.TitleSafeArea.X + viewport.TitleSafeArea.Width -
                font.MeasureString(sd.Text).X - 20;
            sd.Position.Y = viewport.TitleSafeArea.Y + viewport.TitleSafeArea.Height -
                font.MeasureString(sd.Text).Y - 20;

            mainMenuLabel.Initialize(sd);
            Add(mainMenuLabel);

            id = new ImageDescription();

            id.ImageName = "Textures/Controller/xboxControllerButtonB";
            id.EffectName = "Effects/Menu/buttonPressEffect";
            id.EffectTextureName1 = "Textures/Menu/buttonHighlight";

            Texture2D buttonTexture = Game.Content.Load<Texture2D>(id.ImageName);

            // The B button is placed a third of its texture width left of the label's start and 12
            // below the label's top. Its origin is the texture centre and it is drawn at half
            // scale.
            id.Position.X = sd.Position.X - buttonTexture.Width / 3;
            id.Position.Y = sd.Position.Y + 12;
            id.Origin.X = buttonTexture.Width / 2;
            id.Origin.Y = buttonTexture.Height / 2;
            id.Scale.X = .5f;
            id.Scale.Y = .5f;

            bButton.Initialize(id);

            Add(bButton);

            sd.Text = new StringBuilder("Purchase");
            sd.Color = Color.White;
            sd.FontName = "Fonts/Font14";
            font = Game.Content.Load<SpriteFont>(sd.FontName);
            // Purchase is placed so that it ends 50 pixels left of the B button's position, on the
            // same line as the menu label.
            sd.Position = new Vector2(id.Position.X - font.MeasureString(sd.Text).X - 50, sd.Position.Y);
            purchaseLabel.Initialize(sd);
            Add(purchaseLabel);

            // The A button reuses the B button's effect, origin and scale. Only its image changes,
            // and its X moves to 25 left of the Purchase label's start at the B button's height.
            id.ImageName = "Textures/Controller/xboxControllerButtonA";
            id.Position = new Vector2(sd.Position.X - 25, id.Position.Y);

            aButton.Initialize(id);
            Add(aButton);

        }

        #endregion //Public Methods
    }
}
