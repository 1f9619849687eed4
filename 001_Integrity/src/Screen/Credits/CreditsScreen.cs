/*
 * Lays out a static credits screen: centered heading and name lines stacked down the screen, a
 * "Back" label and a controller-button image near the bottom-right of the title-safe area, and a
 * background image. Everything is built in Initialize, where each piece is a StringComponent or
 * ImageComponent initialized from a description and added to the screen. A single
 * StringDescription serves every text line. Each step changes its text and position before the
 * next component is initialized, so Y positions accumulate from one line to the next.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.AI;
using Integrity.Audio;
using Integrity.Component;
using Integrity.Input;
using Integrity.Screen.Dialog;
namespace Integrity.Screen.Credits
{
    public class CreditsScreen : GameScreen
    {
        ImageComponent backButton;
        StringComponent backString;
        StringComponent creator1;
        StringComponent creator2;
        StringComponent coCreator1;
        StringComponent coCreator2;
        StringComponent musicCreator1;
        StringComponent musicCreator2;
        StringComponent musicCreator3;
        StringComponent artCreator1;
        StringComponent artCreator2;
        protected ImageComponent backgroundImage;
        public CreditsScreenDescription CreditsScreenDescription { get { return (CreditsScreenDescription)Description; } }
        /// <summary>
        /// Reads backButton, which is created only in Initialize, so reading this property before
        /// Initialize throws a NullReferenceException.
        /// </summary>
        public ComponentDescriptionContainer BackButtonDescription { get { return backButton.DescriptionContainer; } }
        public CreditsScreen()
            : base()
        {
            Description = new CreditsScreenDescription();
        }
        public override void Initialize(GameScreenDescription gsd)
        {
            base.Initialize(gsd);
            Viewport viewport = Game.GraphicsDevice.Viewport;
            StringDescription creator1Description = new StringDescription();
            creator1Description.FontName = "Fonts/Font18";
            creator1Description.Text = new StringBuilder("Creator/Programmer");
            // The font is loaded here only to measure text, and every centered line below is
            // measured with this same font.
            SpriteFont spriteFont = Game.Content.Load<SpriteFont>(creator1Description.FontName);
            // Centers the line horizontally at half the screen width minus half the measured text
            // width. For example, a screen 1280 wide and text 200 wide give X = 640 - 100 = 540.
            creator1Description.Position.X = (screenRec.Width / 2) - (spriteFont.MeasureString(creator1Description.Text).X / 2);
            // The first heading sits at 15 percent of the screen height and later lines are placed
            // relative to it. For a screen 720 high this gives 108 for the heading, 138 for its
            // name, 238 and 268 for the next pair, then 338 and 368, and 438 and 468.
            creator1Description.Position.Y = (int)(screenRec.Height * 0.15f);
            creator1 = new StringComponent();
            creator1.DrawOrder = 3000;
            creator1.Initialize(creator1Description);
            Add(creator1);
            // For the name line the description is changed in place: X is measured again for the
            // new text and Y moves 30 below the heading.
            creator1Description.Text = new StringBuilder("Alex Carver");
            creator1Description.Position.X = (screenRec.Width / 2) - (spriteFont.MeasureString(creator1Description.Text).X / 2);
            creator1Description.Position.Y += 30.0f;
            creator2 = new StringComponent();
            creator2.DrawOrder = 3000;
            creator2.Initialize(creator1Description);
            Add(creator2);
            // coCreators
            creator1Description.Text = new StringBuilder("Co-Creator/Tester");
            creator1Description.Position.X = (screenRec.Width / 2) - (spriteFont.MeasureString(creator1Description.Text).X / 2);
            // Each new section starts 100 below the last line of the previous one, and each name
            // stays 30 under its heading.
            creator1Description.Position.Y += 100.0f;
            coCreator1 = new StringComponent();
            coCreator1.DrawOrder = 3000;
            coCreator1.Initialize(creator1Description);
            Add(coCreator1);
            creator1Description.Text = new StringBuilder("Sam Carver");
            creator1Description.Position.X = (screenRec.Width / 2) - (spriteFont.MeasureString(creator1Description.Text).X / 2);
            creator1Description.Position.Y += 30.0f;
            coCreator2 = new StringComponent();
            coCreator2.DrawOrder = 3000;
            coCreator2.Initialize(creator1Description);
            Add(coCreator2);
            // Music Creator
            creator1Description.Text = new StringBuilder("Music By");
            // Here Y changes before X, which makes no difference because X depends only on the
            // text width.
            creator1Description.Position.Y += 100.0f;
            creator1Description.Position.X = (screenRec.Width / 2) - (spriteFont.MeasureString(creator1Description.Text).X / 2);
            musicCreator1 = new StringComponent();
            musicCreator1.DrawOrder = 3000;
            musicCreator1.Initialize(creator1Description);
            Add(musicCreator1);
            creator1Description.Text = new StringBuilder("Morgan Reed");
            creator1Description.Position.Y += 30.0f;
            creator1Description.Position.X = (screenRec.Width / 2) - (spriteFont.MeasureString(creator1Description.Text).X / 2);
            musicCreator2 = new StringComponent();
            musicCreator2.DrawOrder = 3000;
            musicCreator2.Initialize(creator1Description);
            Add(musicCreator2);
            // Art Creator
            creator1Description.Text = new StringBuilder("Art Contributions By");
            creator1Description.Position.Y += 100.0f;
            creator1Description.Position.X = (screenRec.Width / 2) - (spriteFont.MeasureString(creator1Description.Text).X / 2);
            artCreator1 = new StringComponent();
            artCreator1.DrawOrder = 3000;
            artCreator1.Initialize(creator1Description);
            Add(artCreator1);
            creator1Description.Text = new StringBuilder("artstudio.example");
            creator1Description.Position.Y += 30.0f;
            creator1Description.Position.X = (screenRec.Width / 2) - (spriteFont.MeasureString(creator1Description.Text).X / 2);
            artCreator2 = new StringComponent();
            artCreator2.DrawOrder = 3000;
            artCreator2.Initialize(creator1Description);
            Add(artCreator2);
            // Back String
            StringDescription backDescription = creator1Description;
            // The back label keeps using the same description but switches font, so the font is
            // loaded again before measuring; measuring with the earlier font would place the label
            // wrongly.
            backDescription.FontName = "Fonts/Font14";
            backDescription.Text = new StringBuilder("Back");
            spriteFont = Game.Content.Load<SpriteFont>(backDescription.FontName);
            // Right-aligns the label inside the title-safe area with a 20-pixel margin: the safe
            // area's right edge minus the text width minus 20. The next line does the same for the
            // bottom edge using the text height.
            backDescription.Position.X = viewport.TitleSafeArea.X + viewport.TitleSafeArea.Width - spriteFont.MeasureString(backDescription.Text).X - 20;
            backDescription.Position.Y = viewport.TitleSafeArea.Y + viewport.TitleSafeArea.Height - spriteFont.MeasureString(backDescription.Text).Y - 20;
            backString = new StringComponent();
            backString.DrawOrder = 3000;
            backString.Initialize(backDescription);
            Add(backString);
            // Back Button
            ImageDescription backButtonDescription = new ImageDescription();
            backButtonDescription.ImageName = "Textures/Controller/xboxControllerButtonB";
            backButtonDescription.EffectName = "Effects/Menu/buttonPressEffect";
            backButtonDescription.EffectTextureName1 = "Textures/Menu/buttonHighlight";
            Texture2D texture = Game.Content.Load<Texture2D>(backButtonDescription.ImageName);
            // The button image is placed left of the label by a third of its texture width and 12
            // below the label's Y position, with its origin set to the texture center and its
            // scale halved.
            backButtonDescription.Position.X = backDescription.Position.X - (texture.Width / 3);
            backButtonDescription.Position.Y = backDescription.Position.Y + 12;
            backButtonDescription.Origin.X = texture.Width / 2;
            backButtonDescription.Origin.Y = texture.Height / 2;
            backButtonDescription.Scale.X = 0.5f;
            backButtonDescription.Scale.Y = 0.5f;
            backButton = new ImageComponent();
            backButton.DrawOrder = 3000;
            backButton.Initialize(backButtonDescription);
            Add(backButton);
            // The background starts from the button description and resets position, scale and
            // origin so the image is drawn unscaled from the top-left corner. The image name comes
            // from CreditsScreenDescription.
            ImageDescription backgroundImageDescription = backButtonDescription;
            backgroundImageDescription.Position = Vector2.Zero;
            backgroundImageDescription.ImageName = CreditsScreenDescription.BackgroundImageName;
            backgroundImageDescription.Scale = Vector2.One;
            backgroundImageDescription.Origin = Vector2.Zero;
            backgroundImage = new ImageComponent();
            backgroundImage.Initialize(backgroundImageDescription);
            Add(backgroundImage);
        }
    }
}
