/*
 * Gives the generic factory a way to make a new, empty NoiseId.
 */
using Integrity.Utils;
using LibNoise.Xna;

namespace Integrity.Noise
{
    public class NoiseIdFactory : Factory<NoiseId>
    {
        protected override NoiseId Create()
        {
            return new NoiseId();
        }
    }
}
