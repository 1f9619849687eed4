/*
 * Factory whose Create returns a new default-constructed NoiseTerrain on each call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Utils;

namespace Integrity.Noise
{
    public class NoiseTerrainFactory : Factory<NoiseTerrain>
    {
        protected override NoiseTerrain Create()
        {
            return new NoiseTerrain();
        }
    }
}
