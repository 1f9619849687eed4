/*
 * Behavior settings holding a noise id, a LibNoise module and a Noise2D; Copy shares all three
 * references with the source rather than cloning them.
 */
using Integrity.AI;
using LibNoise.Xna;

namespace Integrity.Noise
{
    public class NoiseBehaviorDescription : BehaviorDescription
    {
        public NoiseId NoiseId;
        public ModuleBase NoiseDefinition;
        public Noise2D Noise;

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);

            NoiseBehaviorDescription nbd = (NoiseBehaviorDescription)bd;
            this.NoiseId = nbd.NoiseId;
            NoiseDefinition = nbd.NoiseDefinition;
            this.Noise = nbd.Noise;
        }
    }
}
