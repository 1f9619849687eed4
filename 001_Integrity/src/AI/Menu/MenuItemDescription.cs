/*
 * Holds the settings for one menu entry: a text description, a background image description and a
 * draw order. Copy fills them from another entry of the same type.
 */
using Microsoft.Xna.Framework;
using Integrity.Component;

namespace Integrity.AI.Menu
{
    public class MenuItemDescription : IntegrityDescription
    {
        public StringDescription TextDescription;
        public ImageDescription BackgroundDescription;
        public int DrawOrder;

        public MenuItemDescription()
            : base()
        {
            this.TextDescription = new StringDescription();
            this.BackgroundDescription = new ImageDescription();
        }

        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);

            // The cast throws if the argument is not a MenuItemDescription. The nested
            // descriptions are copied into the objects made by the constructor rather than
            // replaced.
            MenuItemDescription mid = (MenuItemDescription)id;
            this.TextDescription.Copy(mid.TextDescription);
            this.BackgroundDescription.Copy(mid.BackgroundDescription);
            this.DrawOrder = mid.DrawOrder;
        }
    }
}
