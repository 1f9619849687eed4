/*
 * Carries a texture and a noise id for a mip-map creation behavior; Copy takes both over from
 * another description after the base behavior fields.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Integrity.AI;
using Integrity.Screen;
using Integrity.Work;
using Integrity.Utils;

namespace Integrity.Noise
{
    public class MipMapCreatorBehaviorDescription : BehaviorDescription
    {
        public Texture2D Texture;
        public NoiseId NoiseId;

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            MipMapCreatorBehaviorDescription mmcbd = (MipMapCreatorBehaviorDescription)bd;
            Texture = mmcbd.Texture;
            NoiseId = mmcbd.NoiseId;
        }
    }
}
