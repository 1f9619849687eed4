namespace Integrity.Noise
{
    using Integrity.AI;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Inputs for building a noise: the target Noise, how to build it, and the id it is stored
    /// under.
    /// </summary>
    public class NoiseBehaviorDescription : BehaviorDescription
    {
        public string NoiseId;
        public Noise Noise;
        public NoiseDefinition NoiseDefinition;

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            NoiseBehaviorDescription description = (NoiseBehaviorDescription) bd;
            // Noise and NoiseDefinition are copied by reference, so the copy shares the same
            // objects.
            this.Noise = description.Noise;
            this.NoiseDefinition = description.NoiseDefinition;
            this.NoiseId = description.NoiseId;
        }
    }
}
