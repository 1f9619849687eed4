/*
 * Variant of the transform work event that first places the new position at terrain height plus
 * Offset, then runs the base move. With a terrain height of 12.5 and an Offset of 0.5, the Y of
 * NewMatrix becomes 13 while X and Z stay the same.
 */
namespace Integrity.Work
{
    using Microsoft.Xna.Framework;
    using LibNoise.Xna;
    using Integrity.Utils;
    using Integrity.Cluster;
    using LTreesLibrary.Trees;
    using IntegrityModelBS;

    public class WorkEventTransformTerrain : WorkEventTransform
    {
        public float Offset;
        public IClusterManagerService ClusterManagerService;

        public override void Execute(Yield yield)
        {
            Vector3 translation = this.NewMatrix.Translation;
            float terrainHeight = this.ClusterManagerService.GetHeight(translation);
            translation.Y = terrainHeight + this.Offset;
            // The translation is changed in a local and written back, since Matrix.Translation
            // returns a copy.
            this.NewMatrix.Translation = translation;
            base.Execute(yield);
        }
    }
}
