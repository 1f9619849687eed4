/*
 * Holds the settings a cluster load behavior works from: a seed, the cluster id, a terrain id,
 * four noise ids for the sand, grass, rock and snow textures, a center point, tree and stone count
 * callbacks, and two lists of load-item factories. Copy makes this description match another one
 * of the same type.
 */
using System.Collections.Generic;
using Integrity.AI;
using Integrity.Work;
using Integrity.Terrain;
using Integrity.Noise;
using Microsoft.Xna.Framework;
using Integrity.Component;
using Integrity.GameMap;
using Integrity.Tree;
using System.Xml.Serialization;
using LTreesLibrary;
using Integrity.Utils;

namespace Integrity.Cluster
{
    public class ClusterBehaviorLoadDescription : BehaviorDescription
    {
        public int Seed; 
        public ClusterId ClusterId;
        public TerrainId TerrainId;
        public NoiseId SandId;
        public NoiseId GrassId;
        public NoiseId RockId;
        public NoiseId SnowId;
        public Vector3 Center;
        /// <summary>
        /// Copy assigns these GetLoadCount delegates directly, so both descriptions end up calling
        /// the same methods.
        /// </summary>
        public GetLoadCount GetTreeCount;
        public GetLoadCount GetStoneCount;
        public List<Factory<ClusterLoadType>> FirstLoadItems;
        public List<Factory<ClusterLoadType>> LastLoadItems;

        public ClusterBehaviorLoadDescription()
        {
            ClusterId = new ClusterId();
            FirstLoadItems = new List<Factory<ClusterLoadType>>();
            LastLoadItems = new List<Factory<ClusterLoadType>>();
        }

        /// <summary>
        /// The cast throws InvalidCastException if bd is not a ClusterBehaviorLoadDescription.
        /// ClusterId is copied into the instance the constructor made rather than shared. Both
        /// lists are cleared and refilled, so each description keeps its own lists while holding
        /// the same factory objects.
        /// </summary>
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            ClusterBehaviorLoadDescription cbld = (ClusterBehaviorLoadDescription)bd;
            Seed = cbld.Seed;
            TerrainId = cbld.TerrainId;
            SandId = cbld.SandId;
            GrassId = cbld.GrassId;
            RockId = cbld.RockId;
            SnowId = cbld.SnowId;
            Center = cbld.Center;
            ClusterId.Copy(cbld.ClusterId);
            GetTreeCount = cbld.GetTreeCount;
            GetStoneCount = cbld.GetStoneCount;
            FirstLoadItems.Clear();
            foreach (Factory<ClusterLoadType> f in cbld.FirstLoadItems)
            {
                FirstLoadItems.Add(f);
            }
            LastLoadItems.Clear();
            foreach (Factory<ClusterLoadType> f in cbld.LastLoadItems)
            {
                LastLoadItems.Add(f);
            }
        }
    }
}
