/*
 * Modal info dialog made of a backing image, a message, an OK button image and the button's label.
 * Initialize loads the dialog texture to center it in the viewport, then places every other
 * element by offsets from the dialog's top-left corner. It sets draw orders so the text and button
 * sit above the dialog and the button label sits above the button.
 */
#region Using Statements
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Integrity.Work;
using Integrity.Input;
using Integrity.Audio;
using Integrity.GameMap;
using Integrity.Component;
using Integrity.AI;
using Integrity.Screen.Transition;
using Integrity.AI.Menu;
#endregion

namespace Integrity.Screen.Dialog
{
    public class InfoDialog : DialogBox
    {
        protected InfoDialogDescription InfoDialogDescription
        { get { return (InfoDialogDescription)Description; } }      

        ImageComponent dialog;
        StringComponent message;
        ImageComponent okButton;
        StringComponent okButtonString;

        Texture2D tex;
        Texture2D buttonTex;

        /// <summary>
        /// Gives callers the OK button's description container, which exists from construction on.
        /// </summary>
        public ComponentDescriptionContainer OkButtonDescription
        { get { return okButton.DescriptionContainer; } }        

        public InfoDialog()
        {
            dialog = new ImageComponent();
            message = new StringComponent();
            okButton = new ImageComponent();
            okButtonString = new StringComponent();
            Description = new InfoDialogDescription();
        }

        public override void Initialize(GameScreenDescription gsd)
        {
            base.Initialize(gsd);
            Viewport viewport = Game.GraphicsDevice.Viewport;

            ImageDescription id = new ImageDescription();
            id.ImageName = "Textures/PopupDialog";
            tex = Game.Content.Load<Texture2D>(id.ImageName);
            // Integer division centers the texture: a 1280x720 viewport and an 800x400 texture
            // give a top-left corner of (240, 160).
            id.Position.X = viewport.Width / 2 - tex.Width / 2;
            id.Position.Y = viewport.Height / 2 - tex.Height / 2;
            id.Color = new Color(114, 86, 56);
            dialog.Initialize(id);
            dialog.DrawOrder = InfoDialogDescription.DrawOrder;
            Add(dialog);

            StringDescription sd = new StringDescription();
            sd.FontName = "Fonts/Font14";
            sd.Text = new StringBuilder(InfoDialogDescription.Message);
            sd.Position = id.Position + new Vector2(20, 20);
            // Replaces the raw message with the FormatMessage result before the component is
            // initialized.
            sd.Text = new StringBuilder(FormatMessage(sd.Text.ToString()));
            message.Initialize(sd);
            message.DrawOrder = InfoDialogDescription.DrawOrder + 10;
            Add(message);

            // The same ImageDescription is reused for the button, so Position and Scale start from
            // the dialog's values. The button ends up 390 right of and 270 below the dialog
            // corner, at half the inherited scale.
            id.Color = Color.White;
            id.ImageName = "Textures/Controller/xboxControllerButtonA";
            id.EffectName = "Effects/Menu/buttonPressEffect";
            id.EffectTextureName1 = "Textures/Menu/buttonHighlight";
            buttonTex = Game.Content.Load<Texture2D>(id.ImageName);
            // Centering the origin makes the button's position its midpoint.
            id.Origin = new Vector2(buttonTex.Width / 2, buttonTex.Height / 2);
            id.Position = id.Position + new Vector2(390, 270);
            id.Scale *= new Vector2(.5f, .5f);
            okButton.Initialize(id);
            okButton.DrawOrder = InfoDialogDescription.DrawOrder + 10;
            Add(okButton);

            sd.Text = new StringBuilder(InfoDialogDescription.OkString);
            sd.FontName = "Fonts/Font14";
            // The label sits 45 right of and 10 above the button's center.
            sd.Position = id.Position + new Vector2(45, -10);
            okButtonString.Initialize(sd);
            okButtonString.DrawOrder = InfoDialogDescription.DrawOrder + 15;
            Add(okButtonString);
        }
    }
}
