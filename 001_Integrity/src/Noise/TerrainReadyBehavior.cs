/*
 * Behavior that only carries a NoiseTerrain reference and adds no logic.
 */
using Integrity.AI;

namespace Integrity.Noise
{
    public class TerrainReadyBehavior : Behavior
    {
        public NoiseTerrain NoiseTerrain;
    }
}
