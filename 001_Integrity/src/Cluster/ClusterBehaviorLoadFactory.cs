/*
 * Builds pooled cluster-load behaviors, one per cluster coordinate, from a single reused
 * description. The constructor wires the tree and stone count callbacks into that description, and
 * the helper methods edit its first and last load item lists. New(ClusterId) overwrites the
 * description's center, seed and terrain id with values for that cluster, takes a behavior from
 * the pool and initializes it. Free returns the behavior, then the noise and terrain ids taken in
 * New, to their factories.
 */
using System.Collections.Generic;
using Integrity.AI;
using Integrity.Utils;
using Microsoft.Xna.Framework;
using Integrity.Noise;


namespace Integrity.Cluster {
    public class ClusterBehaviorLoadFactory : Factory<ClusterBehaviorLoad> {
        private Integrity.Noise.TerrainIdFactory terrainIdFactory;
        private Integrity.Noise.NoiseIdFactory noiseIdFactory;
        private GetLoadCount getTreeLoadCount;
        private GetLoadCount getStoneLoadCount;

        /// <summary>
        /// Each tile spans 32 steps in noise space but advances only 31, matching the 32-vertex
        /// tiles placed 31 world units apart, so neighbouring tiles share an edge column.
        /// </summary>
        private double terrainBase1 = 32.0 / 4096;
        private double terrainBase2 = 31.0 / 4096;

        /// <summary>
        /// Shared by every New call; per-cluster fields are overwritten each time, while load item
        /// lists added through the helpers stay for all later clusters.
        /// </summary>
        private ClusterBehaviorLoadDescription cbd = new ClusterBehaviorLoadDescription();
        
        public ClusterBehaviorLoadFactory() : base(1) {
            getTreeLoadCount = new GetLoadCount(GetTreeLoadCount);
            getStoneLoadCount = new GetLoadCount(GetStoneLoadCount);
            cbd.GrassId = null;
            cbd.RockId = null;
            cbd.SandId = null;
            cbd.SnowId = null;
            // Replaced in each New call by a value derived from the cluster coordinates.
            cbd.Seed = 5;
            cbd.GetTreeCount = getTreeLoadCount;
            cbd.GetStoneCount = getStoneLoadCount;
            terrainIdFactory = new Integrity.Noise.TerrainIdFactory();
            noiseIdFactory = new Integrity.Noise.NoiseIdFactory();
        }
        private int GetTreeLoadCount(LoadBehaviorDescription d) {
            // Next(7) yields 0 to 6 trees per cluster; the stone count below uses Next(3), giving
            // 0 to 2.
            return d.Random.Next(7);
        }
        private int GetStoneLoadCount(LoadBehaviorDescription d) {
            return d.Random.Next(3);
        }

        #region Helper Methods
        //Convenience methods to add load types to the description
        public void AddFirstClusterLoadType(Factory<ClusterLoadType> clt) {
            cbd.FirstLoadItems.Add(clt);
        }
        //Convenience methods to remove load types from the description
        public void RemoveFirstClusterLoadType(Factory<ClusterLoadType> clt) {
            cbd.FirstLoadItems.Remove(clt);
        }

        //Convenience methods to add load types to the description
        public void AddLastClusterLoadType(Factory<ClusterLoadType> cltFactory) {
            cbd.LastLoadItems.Add(cltFactory);
        }
        //Convenience methods to remove load types from the description
        public void RemoveLastClusterLoadType(Factory<ClusterLoadType> cltFactory) {
            cbd.LastLoadItems.Remove(cltFactory);
        }
        #endregion


        #region Cluster Behavior Methods
        public ClusterBehaviorLoad New(ClusterId ci) {

            // Tiles start 31 units apart and span 32 vertices; adding 16 puts the center near the
            // tile middle, e.g. X = 2 gives 2 * 31 + 16 = 78.
            cbd.Center.X = ci.X * 31f + 16;
            cbd.Center.Y = 0;
            cbd.Center.Z = ci.Z * 31f + 16;

            // Noise space starts at -1 on the left and +1 at the top; X = 2 gives left = -1 +
            // 62/4096 and right = left + 32/4096.
            double left = -1 + ci.X * terrainBase2; double right = left + terrainBase1;
            double top = 1 - ci.Z * terrainBase2; double bottom = top - terrainBase1;

            // For example X = 2, Z = 3 gives 2 * 3 + 2 = 8.
            cbd.Seed = ci.X * ci.Z + ci.X;
            NoiseId noiseId = noiseIdFactory.New();
            noiseId.Width = 32; noiseId.Height = 32;
            noiseId.Left = left; noiseId.Right = right;
            noiseId.Top = bottom; noiseId.Bottom = top;
            noiseId.Type = typeof(LibNoise.Xna.Samples.PerlinSample);
            noiseId.Seamless = false;

            TerrainId terrainId = terrainIdFactory.New();
            terrainId.NoiseId = noiseId;
            terrainId.Bumpiness = 250;
            terrainId.Scale = 1f;
            cbd.TerrainId = terrainId;
            // The caller's cluster id is given the same terrain id object as the description.
            ci.TerrainId = cbd.TerrainId;
            cbd.ClusterId.Copy(ci);
            ClusterBehaviorLoad cbl = New();
            cbl.Initialize(cbd);
            return cbl;
        }

        #endregion


        #region Free and Create
        public override void Free(ClusterBehaviorLoad ic) {
            base.Free(ic);
            ClusterBehaviorLoadDescription cblD = (ClusterBehaviorLoadDescription)ic.Description;
            // The terrain id is read back through the behavior's description, so that description
            // must still hold the id set in New; the noise id is reached through it and is freed
            // first.
            noiseIdFactory.Free(cblD.TerrainId.NoiseId);
            terrainIdFactory.Free(cblD.TerrainId);
        }
        protected override ClusterBehaviorLoad Create() {
            ClusterBehaviorLoad behavior = new ClusterBehaviorLoad();
            return behavior;
        }
        #endregion
    }
}
