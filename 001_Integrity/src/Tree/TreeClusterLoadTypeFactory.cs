using System.Collections.Generic;
using Integrity.AI;
using Integrity.Cluster;
using Integrity.Utils;

namespace Integrity.Tree
{
    /// <summary>
    /// The tree load type a cluster loads after its terrain: a group of TreeLoadBehaviors, each
    /// placing one tree of the kind its height band names.
    /// </summary>
    public class TreeClusterLoadTypeFactory : Factory<ClusterLoadType>
    {
        private TreeLoadBehaviorFactory treeLoadFactory = new TreeLoadBehaviorFactory();

        protected override ClusterLoadType Create()
        {
            ClusterLoadType loadType = new ClusterLoadType();
            loadType.LoadGroupDescription = new BehaviorLoadItemDescription();
            loadType.LoadGroupItem = new BehaviorLoadItem();
            loadType.LoadFactory = treeLoadFactory;
            loadType.LoadBehaviors = new List<Behavior>();
            loadType.LoadDescription = new TreeLoadBehaviorDescription();
            loadType.GetLoadCount = GetTreeCount;
            return loadType;
        }

        /// <summary>
        /// The cluster load factory's tree count: none to six trees a cluster.
        /// </summary>
        private static int GetTreeCount(LoadBehaviorDescription d)
        {
            return d.Random.Next(7);
        }
    }
}
