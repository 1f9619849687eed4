using System.Collections.Generic;
using Integrity.AI;
using Integrity.Cluster;
using Integrity.Utils;

namespace Integrity.Stone
{
    /// <summary>
    /// The stone load type a cluster loads after its terrain: a group of StoneLoadBehaviors, each
    /// placing one stone.
    /// </summary>
    public class StoneClusterLoadTypeFactory : Factory<ClusterLoadType>
    {
        private StoneLoadBehaviorFactory stoneLoadFactory = new StoneLoadBehaviorFactory();

        protected override ClusterLoadType Create()
        {
            ClusterLoadType loadType = new ClusterLoadType();
            loadType.LoadGroupDescription = new BehaviorLoadItemDescription();
            loadType.LoadGroupItem = new BehaviorLoadItem();
            loadType.LoadFactory = stoneLoadFactory;
            loadType.LoadBehaviors = new List<Behavior>();
            loadType.LoadDescription = new StoneLoadBehaviorDescription();
            loadType.GetLoadCount = GetStoneCount;
            return loadType;
        }

        /// <summary>
        /// The cluster load factory's stone count: none to two stones a cluster.
        /// </summary>
        private static int GetStoneCount(LoadBehaviorDescription d)
        {
            return d.Random.Next(3);
        }
    }
}
