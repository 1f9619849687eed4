/*
 * Carries the noise planar and terrain id that a terrain behavior is initialized with.
 */
using Integrity.AI;
using LibNoise.Xna;

namespace Integrity.Noise
{
    public class TerrainBehaviorDescription : BehaviorDescription
    {
        public  Noise2D         Noise;
        public  TerrainId       TerrainId;

        /// <summary>
        /// Copies the base fields, then both references; bd must be a TerrainBehaviorDescription or
        /// the cast throws InvalidCastException.
        /// </summary>
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            TerrainBehaviorDescription tbd = (TerrainBehaviorDescription)bd;
            TerrainId = tbd.TerrainId;
            Noise = tbd.Noise;
        }
    }
}
