/*
 * Supplies the generic Factory with a new TerrainBehavior each time Create runs.
 */
using Integrity.Utils;

namespace Integrity.Noise
{
    public class TerrainBehaviorFactory : Factory<TerrainBehavior>
    {
        protected override TerrainBehavior Create()
        {
            return new TerrainBehavior();
        }
    }
}
