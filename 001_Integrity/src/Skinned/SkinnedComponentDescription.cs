/*
 * Describes a skinned model: a model name, two bone matrix arrays of fixed size and a texture
 * list. Copy overwrites this instance's arrays and list element by element, so each description
 * keeps its own containers instead of sharing the source's.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Integrity.Component;
using Integrity.GameMap;
using Microsoft.Xna.Framework.Graphics;

namespace Integrity.Skinned
{
    public class SkinnedComponentDescription : MapComponentDescription
    {
        public string ModelName;

        /// <summary>
        /// Both arrays are sized from this value at construction, and Copy loops up to it, so the
        /// source's arrays must hold at least this many entries.
        /// </summary>
        public static int MAX_BONE_COUNT=53;

        public  Matrix[] BindPoseBones;
        public  Matrix[] WorldBones;

        public List<Texture2D> Textures;


        public SkinnedComponentDescription()
        {
            BindPoseBones = new Matrix[MAX_BONE_COUNT];
            WorldBones = new Matrix[MAX_BONE_COUNT];
            Textures = new List<Texture2D>();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Once disposed, the arrays and list are null, so calling Copy on this description
            // afterwards throws.
            BindPoseBones = null;
            WorldBones = null;
            Textures = null;
        }

        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);
            SkinnedComponentDescription desc = (SkinnedComponentDescription)id;
            ModelName = desc.ModelName;
            for (int i = 0; i < MAX_BONE_COUNT; i++)
            {
                BindPoseBones[i]=desc.BindPoseBones[i];
                WorldBones[i]=desc.WorldBones[i];
            }
            Textures.Clear();
            foreach (Texture2D texture in desc.Textures)
            {
                Textures.Add(texture);
            }
        }
    }
}
