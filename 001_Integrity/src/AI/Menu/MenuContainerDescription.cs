/*
 * Holds the settings a menu container is built from: screen position, ordered entry names, draw
 * order, unfocused colors and font asset. Copy makes this description a duplicate of another one
 * while keeping its own list of names.
 */
namespace Integrity.AI.Menu
{
    using Integrity.Component;
    using Microsoft.Xna.Framework;
    using System.Collections.Generic;

    public class MenuContainerDescription : IntegrityDescription
    {
        public Vector2 Position;
        public List<string> MenuNames;
        public int DrawOrder = 1000;
        public Color BackgroundUnfocusColor;
        public Color TextUnfocusColor;
        public string FontName = "Fonts/Font14";

        public MenuContainerDescription()
        {
            this.MenuNames = new List<string>();
            this.BackgroundUnfocusColor = new Color(114, 86, 56);
            // Color(r, g, b) starts fully opaque, so alpha is lowered afterwards: 200 for the
            // unfocused background and 100 for the unfocused text.
            this.BackgroundUnfocusColor.A = 200;
            this.TextUnfocusColor = new Color(50, 50, 50);
            this.TextUnfocusColor.A = 100;
        }

        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);
            MenuContainerDescription description = (MenuContainerDescription) id;
            this.Position = description.Position;
            // Refills this description's own list instead of taking the source list, so later
            // edits to either list leave the other unchanged.
            this.MenuNames.Clear();
            foreach (string str in description.MenuNames)
            {
                this.MenuNames.Add(str);
            }
            this.DrawOrder = description.DrawOrder;
            this.BackgroundUnfocusColor = description.BackgroundUnfocusColor;
            this.TextUnfocusColor = description.TextUnfocusColor;
            this.FontName = description.FontName;
        }
    }
}
