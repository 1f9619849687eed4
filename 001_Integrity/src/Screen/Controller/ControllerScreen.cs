/*
 * Builds a screen that shows a controller picture centred in the viewport over a background image,
 * with a Back label and a button icon in the bottom-right corner of the title-safe area. All
 * components are created and added in Initialize, whose image names come from the
 * ControllerScreenDescription set up in the constructor.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Integrity.Screen;
using Integrity.Component;
using Integrity.Audio;

namespace Integrity.Screen.Controller
{
    class ControllerScreen : GameScreen
    {
        #region fields
        
        protected ImageComponent backgroundImage;
        
        ImageComponent backButton;
        StringComponent backString;

        ImageComponent controller;
        #endregion
        #region properties

        public ControllerScreenDescription ControllerScreenDescription
        {
            get { return (ControllerScreenDescription)Description; }
        }

        public ComponentDescriptionContainer BackButtonDescription
        {
            get { return backButton.DescriptionContainer; }
        }
        #endregion
        #region methods
        public ControllerScreen()
        {
            this.Description = new ControllerScreenDescription();
        }

        public override void Initialize(GameScreenDescription gsd)
        {
            base.Initialize(gsd);

            Viewport vp = Game.GraphicsDevice.Viewport;

            Texture2D tex = Game.Content.Load<Texture2D>(ControllerScreenDescription.ControllerImage);
            ImageDescription imgDesc = new ImageDescription();
            // Centres with integer division: a 1280-wide viewport and a 600-wide texture give 640
            // - 300 = 340.
            imgDesc.Position.X = vp.Width / 2 - tex.Width / 2;
            imgDesc.Position.Y = vp.Height / 2 - tex.Height / 2;
            imgDesc.ImageName = ControllerScreenDescription.ControllerImage;
            controller = new ImageComponent();
            controller.Initialize(imgDesc);
            Add(controller);

            //back button
            StringDescription sd = new StringDescription();
            sd.FontName = "Fonts/Font14";
            sd.Text = new StringBuilder("Back");
            SpriteFont font = Game.Content.Load<SpriteFont>(sd.FontName);
            // The right and bottom edges of the title-safe area, minus the measured text size and
            // a 20-pixel margin, give the label's top-left corner.
            sd.Position.X = vp.TitleSafeArea.X + vp.TitleSafeArea.Width - font.MeasureString(sd.Text).X - 20;
            sd.Position.Y = vp.TitleSafeArea.Y + vp.TitleSafeArea.Height - font.MeasureString(sd.Text).Y - 20;
            backString = new StringComponent();
            // The label and button draw at 3000; the controller and background get no DrawOrder
            // here.
            backString.DrawOrder = 3000;
            backString.Initialize(sd);
            Add(backString);

            ImageDescription bd = new ImageDescription();
            bd.ImageName = "Textures/Controller/xboxControllerButtonB";

            bd.EffectName = "Effects/Menu/buttonPressEffect";
            bd.EffectTextureName1 = "Textures/Menu/buttonHighlight";

            Texture2D t = Game.Content.Load<Texture2D>(bd.ImageName);
            // The icon sits left of the label by a third of its texture width and 12 pixels lower.
            // With its origin at the texture centre and half scale, it is drawn around that point.
            bd.Position.X = sd.Position.X - t.Width / 3;
            bd.Position.Y = sd.Position.Y + 12;
            bd.Origin.X = t.Width / 2;
            bd.Origin.Y = t.Height / 2;
            bd.Scale.X = .5f;
            bd.Scale.Y = .5f;
            backButton = new ImageComponent();
            backButton.DrawOrder = 3000;
            backButton.Initialize(bd);
            Add(backButton);            

            //Background image
            bd.Position = Vector2.Zero;
            // The button's description is reused for the background: position, scale and origin go
            // back to defaults, but the effect and effect texture names set for the button stay.
            bd.ImageName = ControllerScreenDescription.BackgroundImage;
            bd.Scale = Vector2.One;
            bd.Origin = Vector2.Zero;
            backgroundImage = new ImageComponent();
            backgroundImage.Initialize(bd);
            this.Add(backgroundImage);
        }     
        #endregion
    }
}
