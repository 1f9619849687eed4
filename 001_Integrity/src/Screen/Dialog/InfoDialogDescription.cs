/*
 * Adds an information dialog's message, confirm label, position and draw order to the dialog
 * settings. Copy first runs the dialog and screen copies, so one call duplicates every level.
 */
namespace Integrity.Screen.Dialog
{
    using Microsoft.Xna.Framework;

    public class InfoDialogDescription : DialogBoxDescription
    {
        public string Message;
        public string OkString = "Select";
        public Vector2 Position;
        public int DrawOrder;

        public override void Copy(GameScreenDescription gsd)
        {
            base.Copy(gsd);
            InfoDialogDescription description = (InfoDialogDescription) gsd;
            this.Message = description.Message;
            this.OkString = description.OkString;
            this.Position = description.Position;
            this.DrawOrder = description.DrawOrder;
        }
    }
}
