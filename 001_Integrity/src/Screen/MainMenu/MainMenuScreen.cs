/*
 * Builds the main menu screen from three parts: a background image, a vertical menu whose entries
 * depend on save and trial state, and bottom-right hints that pair Back and Select labels with
 * controller button images. Initialize lays these out relative to the viewport's title safe area.
 * Each hint is placed from the position of the one laid out before it, so the order of steps
 * matters. The public properties expose the description containers of the menu backgrounds,
 * labels, back button and arrows. Until Initialize has run, menuContainer and backButton are null
 * and those getters throw.
 */
using System.Collections.Generic;
using Integrity.AI.Menu;
using Integrity.Component;
using Integrity.Screen.Dialog;
using Integrity.Screen.MainMenu;
using Integrity.Screen.Options;
using Integrity.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Integrity.Screen.MainMenu
{
    public class MainMenuScreen : GameScreen
    {
        MainMenuDescription mainMenuDescription
        {
            get { return (MainMenuDescription)Description; }
        }

        protected ImageComponent backgroundImage;
        private ImageComponent backButton;
        private StringComponent backString;
        private ImageComponent selectButton;
        private StringComponent selectString;
        private MenuContainer menuContainer;

        public List<ComponentDescriptionContainer> MenuBackgrounds
        {
            get { return menuContainer.BackgroundDescriptions; }
        }

        public List<ComponentDescriptionContainer> MenuLabels
        {
            get { return menuContainer.TextDescriptions; }
        }

        public ComponentDescriptionContainer BackButton
        {
            get { return this.backButton.DescriptionContainer; }
        }

        public ComponentDescriptionContainer UpArrow 
        {
            get { return this.menuContainer.UpArrowDescription; }
        }

        public ComponentDescriptionContainer DownArrow
        {
            get { return this.menuContainer.DownArrowDescription; }
        }

        public MainMenuScreen()
        {
            Description = new MainMenuDescription();
        }

        public override void Initialize(GameScreenDescription gsd)
        {
            base.Initialize(gsd);

            var id = new ImageDescription();
            id.ImageName = this.mainMenuDescription.BackgroundImageName;
            this.backgroundImage = new ImageComponent();
            this.backgroundImage.Initialize(id);
            this.backgroundImage.DrawOrder = 100;
            this.Add(backgroundImage);

            // New is always first. Continue appears only when a save exists and the game is not a
            // trial. Unlock appears only in trial mode for a signed-in primary player allowed to
            // buy content. Options, Credits and the return entry always close the list.
            var list = new List<string> { "New" };
            if (!ScreenManager.Instance.GameSave.NewGame && !Guide.IsTrialMode)
                list.Add("Continue");

            if (Guide.IsTrialMode)
            {
                SignedInGamer gamer = Gamer.SignedInGamers[ScreenManager.Instance.PrimaryPlayerIndex];
                // The null check covers a primary player slot with no signed-in profile, in which
                // case Unlock is simply left out.
                if (gamer != null)
                {
                    GamerPrivileges gp = gamer.Privileges;
                    if (gp.AllowPurchaseContent)
                    {
                        list.Add("Unlock");
                    }
                }
            }
            list.Add("Options");
            list.Add("Credits");
            list.Add("Return to Game Library");

            MenuContainerDescription mcd = new MenuContainerDescription();
            mcd.MenuNames = list;
            Viewport rect = Game.GraphicsDevice.Viewport;
            // The menu sits 20 pixels in from the top-left corner of the title safe area; a safe
            // area starting at (64, 36) puts it at (84, 56).
            mcd.Position = new Vector2(rect.TitleSafeArea.X + 20, rect.TitleSafeArea.Y + 20);
            mcd.DrawOrder = 100000;
            menuContainer = new MenuContainer();
            menuContainer.Initialize(mcd);
            menuContainer.AddChildren(this);

            var sd = new StringDescription();
            sd.FontName = "Fonts/Font14";
            sd.Text = new System.Text.StringBuilder("Back");
            SpriteFont font = Game.Content.Load<SpriteFont>(sd.FontName);
            // The Back label is aligned 20 pixels inside the safe area's right and bottom edges by
            // subtracting its measured width and height.
            sd.Position.X = rect.TitleSafeArea.X + rect.TitleSafeArea.Width - font.MeasureString(sd.Text).X - 20;
            sd.Position.Y = rect.TitleSafeArea.Y + rect.TitleSafeArea.Height - font.MeasureString(sd.Text).Y - 20;
            backString = new StringComponent();
            backString.DrawOrder = 3000;
            backString.Initialize(sd);
            this.Add(backString);

            id = new ImageDescription();
            id.EffectName = "Effects/Menu/buttonPressEffect";
            id.EffectTextureName1 = "Textures/Menu/buttonHighlight";
            id.ImageName = "Textures/Controller/xboxControllerButtonB";
            Texture2D texture = Game.Content.Load<Texture2D>(id.ImageName);
            // The B button image sits a third of its texture width left of the label and 12 pixels
            // lower. Because its origin is the texture centre and it is drawn at half scale, the
            // position marks the centre of the image.
            id.Position.X = sd.Position.X - (texture.Width / 3);
            id.Position.Y = sd.Position.Y + 12;
            id.Origin.X = texture.Width / 2;
            id.Origin.Y = texture.Height / 2;
            id.Scale.X = .5f;
            id.Scale.Y = .5f;
            backButton = new ImageComponent();
            backButton.DrawOrder = 3000;
            backButton.Initialize(id);
            this.Add(backButton);

            sd.Text = new System.Text.StringBuilder("Select");
            sd.Color = Color.White;
            sd.FontName = "Fonts/Font14";
            font = Game.Content.Load<SpriteFont>(sd.FontName);
            // Select keeps the Y of the Back label. Its X is the B button's X minus the Select
            // text width and a 50-pixel gap, which places it left of the Back hint.
            sd.Position = new Vector2(id.Position.X - font.MeasureString(sd.Text).X - 50, sd.Position.Y);
            this.selectString = new StringComponent();
            this.selectString.Initialize(sd);
            this.Add(selectString);

            id.ImageName = "Textures/Controller/xboxControllerButtonA";
            // The A button reuses the B button's effect, origin, scale and Y. It is placed 25
            // pixels left of where the Select label starts.
            id.Position = new Vector2(sd.Position.X - 25, id.Position.Y);
            this.selectButton = new ImageComponent();
            this.selectButton.Initialize(id);
            this.Add(selectButton);
        }
    }
}
