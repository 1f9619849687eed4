/*
 * Carries the noise id, 2D noise source and gradient that a texture behavior needs; Copy takes all
 * three over after the base behavior fields.
 */
using Microsoft.Xna.Framework.Graphics;
using Integrity.AI;
using Integrity.Screen;
using LibNoise.Xna;

namespace Integrity.Noise
{
    public class TextureBehaviorDescription : BehaviorDescription
    {
        public NoiseId NoiseId;        
        public Noise2D Noise;
        public Gradient Gradient;

        public override void Copy(BehaviorDescription bd){
            base.Copy(bd);
            TextureBehaviorDescription tbd = (TextureBehaviorDescription)bd;
            NoiseId = tbd.NoiseId;
            Noise = tbd.Noise;
            Gradient = tbd.Gradient;
        }
    }
}
