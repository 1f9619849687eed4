using System;
using System.Collections.Generic;
using Integrity.AI;
using Integrity.Utils;

namespace Integrity.Cluster
{
    /// <summary>
    /// A kind of thing a cluster loads after its terrain (stones, trees): a group of load
    /// behaviors from loadFactory, each placing one, as many as getLoadCount says.
    /// </summary>
    public class ClusterLoadTypeFactory : Factory<ClusterLoadType>
    {
        private IFactory loadFactory;
        private Func<LoadBehaviorDescription> newLoadDescription;
        private GetLoadCount getLoadCount;

        public ClusterLoadTypeFactory(IFactory loadFactory, Func<LoadBehaviorDescription> newLoadDescription, GetLoadCount getLoadCount)
        {
            this.loadFactory = loadFactory;
            this.newLoadDescription = newLoadDescription;
            this.getLoadCount = getLoadCount;
        }

        protected override ClusterLoadType Create()
        {
            ClusterLoadType loadType = new ClusterLoadType();
            loadType.LoadGroupDescription = new BehaviorLoadItemDescription();
            loadType.LoadGroupItem = new BehaviorLoadItem();
            loadType.LoadFactory = loadFactory;
            loadType.LoadBehaviors = new List<Behavior>();
            loadType.LoadDescription = newLoadDescription();
            loadType.GetLoadCount = getLoadCount;
            return loadType;
        }
    }
}
