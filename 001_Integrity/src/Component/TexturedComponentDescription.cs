/*
 * Carries a model name and a list of textures for a map component, and copies both from another
 * description of the same type.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Integrity.Component
{
    public class TexturedComponentDescription : GameMap.MapComponentDescription
    {
        public string ModelName;
        public List<Texture2D> Textures;
        public TexturedComponentDescription()
        {
            Textures = new List<Texture2D>();
        }

        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);
            // The cast throws InvalidCastException unless the source is a
            // TexturedComponentDescription.
            TexturedComponentDescription tcd = (TexturedComponentDescription)id;
            this.ModelName = tcd.ModelName;
            // Clearing and re-adding keeps this list object, and it ends up sharing the source's
            // texture references.
            this.Textures.Clear();
            for (int i = 0; i < tcd.Textures.Count; ++i)
            {
                this.Textures.Add(tcd.Textures[i]);
            }
        }
    }



}
