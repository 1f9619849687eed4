/*
 * Describes 2D text to draw: a reusable text buffer and the font asset name.
 */
using System.Text;
using Integrity.Utils;
using Microsoft.Xna.Framework;


namespace Integrity.Component {
    public class StringDescription : DrawComponent2DDescription {
        public StringBuilder Text;
        public string FontName = "Fonts/Font18";
        public StringDescription() {
            Text = new StringBuilder(32);
        }
        public override void Copy(IntegrityDescription id) {
            base.Copy(id);
            StringDescription sd = (StringDescription)id;
            // Emptying the builder before Append replaces the old text while keeping its allocated
            // capacity.
            Text.Length = 0;
            Text.Append(sd.Text);
            FontName = sd.FontName;
        }
    }
}
