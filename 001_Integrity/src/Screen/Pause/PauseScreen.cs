/*
 * Builds the pause screen's layout when it is initialized. The layout has a background image, a
 * "Pause" label near the top-left of the title safe area, a menu container below the label, and a
 * "Back" hint with a controller button image in the bottom-right corner. The menu gets an extra
 * "Unlock" entry only in trial mode, and only for a signed-in primary player who is allowed to buy
 * content. The properties hand the menu's and back button's description containers to other code.
 * They read fields created in Initialize, so they work only after it has run.
 */
namespace Integrity.Screen.Pause
{
    using Integrity.AI.Menu;
    using Integrity.Component;
    using Integrity.Screen;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using System.Collections.Generic;
    using System.Text;

    public class PauseScreen : GameScreen
    {
        protected ImageComponent backgroundImage;
        private ImageComponent backButton;
        private StringComponent backString;
        private MenuContainer menuContainer;
        private StringComponent pauseLabel;

        /// <summary>
        /// Only the pause label exists after construction; the background, menu, back hint and back
        /// button are created in Initialize.
        /// </summary>
        public PauseScreen()
        {
            base.Description = new PauseScreenDescription();
            this.pauseLabel = new StringComponent();
        }

        public List<ComponentDescriptionContainer> MenuBackgrounds
        {
            get
            {
                return this.menuContainer.BackgroundDescriptions;
            }
        }

        public List<ComponentDescriptionContainer> MenuLabels
        {
            get
            {
                return this.menuContainer.TextDescriptions;
            }
        }

        protected PauseScreenDescription pauseScreenDescription
        {
            get
            {
                return (PauseScreenDescription)this.Description;
            }
        }

        public ComponentDescriptionContainer BackButton
        {
            get
            {
                return this.backButton.DescriptionContainer;
            }
        }

        public ComponentDescriptionContainer UpArrow
        {
            get
            {
                return this.menuContainer.UpArrowDescription;
            }
        }

        public ComponentDescriptionContainer DownArrow
        {
            get
            {
                return this.menuContainer.DownArrowDescription;
            }
        }

        public override void Initialize(GameScreenDescription gsd)
        {
            base.Initialize(gsd);

            ImageDescription description = new ImageDescription();
            description.ImageName = this.pauseScreenDescription.BackgroundImageName;
            this.backgroundImage = new ImageComponent();
            this.backgroundImage.Initialize(description);
            // The background draws below the back hint (3000) and the menu (100000).
            this.backgroundImage.DrawOrder = 100;
            base.Add(this.backgroundImage);
            Viewport viewport = base.Game.GraphicsDevice.Viewport;
            Vector2 labelPosition = Vector2.Zero;
            labelPosition.Y = viewport.TitleSafeArea.Y + 20;
            labelPosition.X = viewport.TitleSafeArea.X + 20;
            StringDescription stringDescription = new StringDescription();
            stringDescription.FontName = "Fonts/Font18";
            stringDescription.Color = Color.White;
            stringDescription.Text = new StringBuilder("Pause");
            stringDescription.Position = labelPosition;
            this.pauseLabel.Initialize(stringDescription);
            base.Add(this.pauseLabel);
            List<string> menuNames = new List<string>();
            menuNames.Add("Return");
            // Indexed by the primary player. It is null when nobody is signed in on that index,
            // and then Unlock is left out.
            SignedInGamer gamer = Gamer.SignedInGamers[ScreenManager.Instance.PrimaryPlayerIndex];
            if (Guide.IsTrialMode && (gamer != null))
            {
                GamerPrivileges privileges = gamer.Privileges;
                if (privileges.AllowPurchaseContent)
                {
                    menuNames.Add("Unlock");
                }
            }
            // Entries keep this order, so when Unlock is present every entry after Return moves
            // down one index: Options becomes index 2 instead of 1.
            menuNames.Add("Options");
            menuNames.Add("Controller View");
            menuNames.Add("Exit to Main Menu");
            MenuContainerDescription menuDescription = new MenuContainerDescription();
            menuDescription.MenuNames = menuNames;
            menuDescription.Position = new Vector2(stringDescription.Position.X + 20f, stringDescription.Position.Y + 50f);
            menuDescription.DrawOrder = 100000;
            this.menuContainer = new MenuContainer();
            this.menuContainer.Initialize(menuDescription);
            // Adds the menu's parts to this screen, which is passed in as the screen service.
            this.menuContainer.AddChildren(this);
            stringDescription = new StringDescription();
            stringDescription.FontName = "Fonts/Font14";
            stringDescription.Text = new StringBuilder("Back");
            // The font is loaded only to measure the text, so the hint is placed by its own size.
            SpriteFont font = base.Game.Content.Load<SpriteFont>(stringDescription.FontName);
            // Right-aligns the text 20 pixels inside the safe area. With a safe area X of 64, a
            // width of 1152 and text 40 wide, X is 64 + 1152 − 40 − 20 = 1156. Y is bottom-aligned
            // the same way.
            stringDescription.Position.X = (viewport.TitleSafeArea.X + viewport.TitleSafeArea.Width) - font.MeasureString(stringDescription.Text).X;
            stringDescription.Position.X -= 20f;
            stringDescription.Position.Y = (viewport.TitleSafeArea.Y + viewport.TitleSafeArea.Height) - font.MeasureString(stringDescription.Text).Y;
            stringDescription.Position.Y -= 20f;
            this.backString = new StringComponent();
            this.backString.DrawOrder = 3000;
            this.backString.Initialize(stringDescription);
            base.Add(this.backString);
            description = new ImageDescription();
            description.EffectName = "Effects/Menu/buttonPressEffect";
            description.EffectTextureName1 = "Textures/Menu/buttonHighlight";
            description.ImageName = "Textures/Controller/xboxControllerButtonB";
            Texture2D backButtonTexture = base.Game.Content.Load<Texture2D>(description.ImageName);
            // The button sits a third of its texture width to the left of the text and 12 pixels
            // lower. With a 96-pixel texture and the text at 1156, X is 1156 − 32 = 1124.
            description.Position.X = stringDescription.Position.X - (backButtonTexture.Width / 3);
            description.Position.Y = stringDescription.Position.Y + 12f;
            // With the origin at the texture's center, Position marks the button's center, so the
            // half scale shrinks the button around that point.
            description.Origin.X = backButtonTexture.Width / 2;
            description.Origin.Y = backButtonTexture.Height / 2;
            description.Scale.X = 0.5f;
            description.Scale.Y = 0.5f;
            this.backButton = new ImageComponent();
            this.backButton.DrawOrder = 3000;
            this.backButton.Initialize(description);
            base.Add(this.backButton);
        }
    }
}
