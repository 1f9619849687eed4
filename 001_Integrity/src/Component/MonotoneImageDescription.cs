/*
 * Holds the settings for a single-color image: its width and height, and whether to draw it
 * through a named effect with one extra texture and one Vector2 parameter.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace Integrity.Component
{
    public class MonotoneImageDescription : DrawComponent2DDescription
    {
        public int Width;
        public int Height;
        public bool UseEffect;
        public String EffectName;
        public String EffectTextureName1;
        public Vector2 EffectParameterV2_1;

        /// <summary>
        /// The argument must be a MonotoneImageDescription, or the cast throws.
        /// </summary>
        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);
            MonotoneImageDescription d = (MonotoneImageDescription)id;
            Width = d.Width;
            Height = d.Height;
            UseEffect = d.UseEffect;
            EffectName = d.EffectName;
            EffectTextureName1 = d.EffectTextureName1;
            EffectParameterV2_1 = d.EffectParameterV2_1;
        }        
    }
}
