/*
 * Plugs TerrainId construction into the generic Factory by overriding Create to return a fresh
 * instance.
 */
using Integrity.Utils;

namespace Integrity.Noise
{
    public class TerrainIdFactory : Factory<TerrainId>
    {
        override protected TerrainId Create()
        {
            return new TerrainId();
        }
    }
}
