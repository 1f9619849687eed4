/*
 * Draw description that adds a technique name, defaulting to DRAW3D_BASIC, and carries it across
 * Copy.
 */
using Integrity.Utils;
using Microsoft.Xna.Framework;

namespace Integrity.Component
{
    public class DrawBatch3DDescription : DrawComponentDescription
    {
        /// <summary>
        /// Static but not readonly: reassigning it changes the default only for descriptions built
        /// afterwards, since Technique reads it at construction.
        /// </summary>
        public static string DRAW3D_BASIC = "DrawBasic";

        public string Technique = DRAW3D_BASIC;

        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);
            DrawBatch3DDescription db3dd = (DrawBatch3DDescription)id;
            Technique = db3dd.Technique;
        }
    }
}
