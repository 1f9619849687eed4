/*
 * Behavior description for menu item focus, holding image and text colours, a text position and
 * two component description containers. Copy casts its argument, so any other BehaviorDescription
 * type throws InvalidCastException. Colours and position are copied by value, while the containers
 * are assigned rather than copied with their own Copy.
 */
namespace Integrity.AI.Menu
{
    using Microsoft.Xna.Framework;
    using Component;

    public class MenuItemFocusBehaviorDescription : BehaviorDescription
    {
        public Color ImageColor;

        public Color TextColor;
        public Vector2 TextPosition;
        public ComponentDescriptionContainer TextDescriptionContainer;

        public ComponentDescriptionContainer BackgroundDescriptionContainer;

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            MenuItemFocusBehaviorDescription mifbd = (MenuItemFocusBehaviorDescription)bd;
            this.ImageColor = mifbd.ImageColor;
            this.TextColor = mifbd.TextColor;
            this.TextPosition = mifbd.TextPosition;
            this.TextDescriptionContainer = mifbd.TextDescriptionContainer;
            this.BackgroundDescriptionContainer = mifbd.BackgroundDescriptionContainer;
        }
    }
}
