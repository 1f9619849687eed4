// Replacement for the LibNoise.Xna library (not served by any registry): ready-made noises that
// the game names by type (it builds them by reflection, so each has a parameterless constructor).
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LibNoise.Xna.Samples
{
    public abstract class NoiseSample
    {
        public abstract ModuleBase CreateNoise();

        public virtual Gradient CreateGradient()
        {
            return new Gradient(new KeyValuePair<double, Color>(-1, Color.Black), new KeyValuePair<double, Color>(1, Color.White));
        }
    }

    /// <summary>
    /// Rolling terrain: a Perlin cell spans about 21 terrain tiles (a tile is 1/128 of noise space).
    /// </summary>
    public class PerlinSample : NoiseSample
    {
        public override ModuleBase CreateNoise()
        {
            Perlin p = new Perlin(0);
            p.Frequency = 6;
            p.OctaveCount = 5;
            return p;
        }
    }
}
