/*
 * Builds a yes/no dialog screen from a popup image, a question text, a two-entry menu from
 * MenuContainer, and an OK button icon with its label. Initialize lays everything out relative to
 * the popup's top-left corner and stacks draw orders above the description's DrawOrder. The public
 * properties expose the menu's descriptions.
 */
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Integrity.Screen;
using Integrity.Component;
using Integrity.AI.Menu;

namespace Integrity.Screen.Dialog
{
    public class YNDialog : DialogBox
    {
       #region fields
        ImageComponent dialog;
        StringComponent message;

        ImageComponent okButton;
        StringComponent okButtonString;
        MenuContainer menuContainer;
        
        Texture2D tex;
        #endregion
        #region properties
        YNDialogDescription yNDialogDescription
        {
            get { return (YNDialogDescription)Description; }
        }
        public List<ComponentDescriptionContainer> MenuBackgrounds
        {
            get { return menuContainer.BackgroundDescriptions; }
        }
        public List<ComponentDescriptionContainer> MenuLabels
        {
            get { return menuContainer.TextDescriptions; }
        }

        public ComponentDescriptionContainer UpArrow
        {
            get { return menuContainer.UpArrowDescription; }
        }
        public ComponentDescriptionContainer DownArrow
        {
            get { return menuContainer.DownArrowDescription; }
        }
        #endregion
        #region methods

        public YNDialog()
        {
            dialog = new ImageComponent();
            message = new StringComponent();            

            okButton = new ImageComponent();
            okButtonString = new StringComponent();

            menuContainer = new MenuContainer();
            // Set here so the yNDialogDescription cast works once Initialize runs.
            this.Description = new YNDialogDescription();
        }     

        public override void Initialize(GameScreenDescription gsd)
        {
            base.Initialize(gsd);
            Viewport vp = ScreenManager.Instance.PrimaryViewport;

            //dialog box
            ImageDescription imgDesc = new ImageDescription();
            imgDesc.ImageName = "Textures/PopupDialog";
            tex = Game.Content.Load<Texture2D>(imgDesc.ImageName);
            // Centred horizontally and placed 50 pixels above the vertical centre.
            imgDesc.Position.X = vp.Width / 2 - tex.Width / 2;
            imgDesc.Position.Y = vp.Height / 2 - tex.Height / 2 - 50;
            imgDesc.Color = Color.White;
            dialog.Initialize(imgDesc);
            dialog.DrawOrder = yNDialogDescription.DrawOrder;
            Add(dialog);

            StringDescription sDesc = new StringDescription();
            sDesc.FontName = "Fonts/Font14";
            font = Game.Content.Load<SpriteFont>(sDesc.FontName);
            sDesc.Text = new StringBuilder(FormatMessage(yNDialogDescription.Question));
            // Read before imgDesc is reused below, so the text sits 20 pixels in from the popup's
            // corner.
            sDesc.Position = imgDesc.Position + new Vector2(20, 20);
            message.Initialize(sDesc);
            message.DrawOrder = yNDialogDescription.DrawOrder + 10;
            Add(message);

            MenuContainerDescription mcDesc = new MenuContainerDescription();
            List<string> menuNames = new List<string>();
            // Yes is added first, so it is the menu's first entry and No the second.
            menuNames.Add(yNDialogDescription.YesString);
            menuNames.Add(yNDialogDescription.NoString);
            mcDesc.MenuNames = menuNames;
            mcDesc.Position = imgDesc.Position + new Vector2(20, 170);
            mcDesc.DrawOrder = yNDialogDescription.DrawOrder + 10;

            menuContainer.Initialize(mcDesc);
            // The dialog itself is passed as the screen service that receives the menu's
            // components.
            menuContainer.AddChildren(this);
            
            // imgDesc is reused for the OK icon: its position moves by (390, 250) from the popup's
            // corner, and its scale halves from (1, 1) to (0.5, 0.5).
            imgDesc.Color = Color.White;
            imgDesc.ImageName = "Textures/Controller/xboxControllerButtonA";
            imgDesc.Position = imgDesc.Position+new Vector2(390, 250);
            imgDesc.Scale = imgDesc.Scale * new Vector2(.5f, .5f);
            okButton.Initialize(imgDesc);
            okButton.DrawOrder = yNDialogDescription.DrawOrder + 10;
            Add(okButton);

            sDesc.Text = new StringBuilder(yNDialogDescription.OkString);
            sDesc.FontName = "Fonts/Font14";
            // The label is placed 50 pixels right and 8 pixels down from the icon's moved
            // position, with the same font.
            sDesc.Position = imgDesc.Position + new Vector2(50, 8);
            okButtonString.Initialize(sDesc);
            // With a DrawOrder of 100, the popup draws at 100, the text, menu and icon at 110, and
            // the OK label at 115, above its icon.
            okButtonString.DrawOrder = yNDialogDescription.DrawOrder + 15;
            Add(okButtonString);
                       
        }
      
       #endregion
    }
}
