/*
 * Description for a map component drawn from a named model in a given color. Copy copies the base
 * fields first, then ModelName and Color, after casting the argument to this type.
 */
using LTreesLibrary;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using Integrity.GameMap;

namespace Integrity.Component
{
    public class SimpleComponentDescription : MapComponentDescription
    {
        public string ModelName;
        public Vector4 Color;
        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);
            SimpleComponentDescription scd = (SimpleComponentDescription)id;
            ModelName = scd.ModelName;
            Color = scd.Color;
        }
    }
}
