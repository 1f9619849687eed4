/*
 * Loads one cluster as a behavior. Initialize builds a serial chain in clusterLoad: the terrain
 * load first, then one group item for each first load type and then each last load type that asked
 * for at least one behavior. AddChildren puts that chain on the screen. When it reports back,
 * ClusterLoadComplete gathers the loaded behaviors into a ClusterBehaviorDescription and returns
 * the load types to their factories. It then reports to the cluster manager service and removes
 * the chain and itself from the screen. Initialize must run before AddChildren.
 */
using System;
using System.Collections.Generic;
using Integrity.AI;
using Integrity.Utils;
using Integrity.Work;
using Integrity.Screen;
using Integrity.Terrain;
using Integrity.Noise;
using Microsoft.Xna.Framework;
using Integrity.Stone;
using Integrity.Tree;

namespace Integrity.Cluster
{
    /// <summary>
    /// Loads a cluster and its features until completion.
    /// </summary>
    public class ClusterBehaviorLoad : Behavior
    {
        #region Properties

        /// <summary>
        /// Read straight through from the terrain load behavior created in the constructor.
        /// </summary>
        public TerrainDescription TerrainDescription
        {
            get
            {
                return terrainLoad.TerrainDescription;
            }
        }

        /// <summary>
        /// Typed view of Description; the cast throws if Description holds any other type.
        /// </summary>
        ClusterBehaviorLoadDescription description
        {
            get { return (ClusterBehaviorLoadDescription)this.Description; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The result handed to the cluster manager; its lists are cleared at each completion
        /// before refilling.
        /// </summary>
        ClusterBehaviorDescription cbd = new ClusterBehaviorDescription();

        TerrainLoadBehavior
            terrainLoad;
        TerrainLoadBehaviorDescription
            terrainLoadDescription = new TerrainLoadBehaviorDescription();

        /// <summary>
        /// Filled in Initialize in the same order as FirstLoadItems and LastLoadItems, so
        /// ClusterLoadComplete can free each one to the factory at the same index.
        /// </summary>
        List<ClusterLoadType> firstLoadTypes = new List<ClusterLoadType>();
        List<ClusterLoadType> lastLoadTypes = new List<ClusterLoadType>();

        StateChange
            clusterLoadComplete;
        BehaviorLoadItem
            clusterLoad;
        BehaviorLoadItemDescription
            loadDescription = new BehaviorLoadItemDescription();
        /// <summary>
        /// Serial chain for clusterLoad: the terrain load, then the group items of non-empty load
        /// types.
        /// </summary>
        List<Behavior>
            loadBehaviors = new List<Behavior>();

        StoneLoadBehaviorFactory stoneLoadBehaviorFactory =
            new StoneLoadBehaviorFactory();
        TreeLoadBehaviorFactory treeLoadBehaviorFactory =
            new TreeLoadBehaviorFactory();

        #endregion

        #region Constructor and Initialization

        /// <summary>
        /// The completion handler is registered against clusterLoad, so it is called with that
        /// child when the child reports a state change.
        /// </summary>
        public ClusterBehaviorLoad()
        {
            terrainLoad = new TerrainLoadBehavior();
            clusterLoad = new BehaviorLoadItem();

            clusterLoadComplete = 
                new StateChange(ClusterLoadComplete);

            Register(clusterLoad, clusterLoadComplete);

            Description = new ClusterBehaviorLoadDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);

            // The terrain gets its own description, copied field by field from the cluster's.
            terrainLoadDescription.Center = this.description.Center;
            terrainLoadDescription.GrassId = this.description.GrassId;
            terrainLoadDescription.RockId = this.description.RockId;
            terrainLoadDescription.SandId = this.description.SandId;
            terrainLoadDescription.SnowId = this.description.SnowId;
            terrainLoadDescription.TerrainId = this.description.TerrainId;
            terrainLoad.Initialize(terrainLoadDescription);

            // One Random seeded from the description is shared by every load type in a fixed
            // order. The same Seed and the same registered factories therefore give the same
            // sequence of draws.
            Random random = new Random(description.Seed);
            float distance =
                GeometryHelper.Distance(description.Center, Vector3.Zero);

            // Now process each of the load items, this fills the
            // appropriate BehaviorLoadItemDescription with the appropriate
            // behaviors.
            firstLoadTypes.Clear();

            // Each factory hands out a fresh load type; ClusterLoadComplete frees it back to this
            // same factory.
            foreach (Factory<ClusterLoadType> factory in 
                description.FirstLoadItems)
            {
                ClusterLoadType clt = factory.New();
                ProcessLoadType(random, distance, clt);
                firstLoadTypes.Add(clt);
            }

            lastLoadTypes.Clear();
            foreach (Factory<ClusterLoadType> factory in
                description.LastLoadItems)
            {
                ClusterLoadType clt = factory.New();
                ProcessLoadType(random, distance, clt);
                lastLoadTypes.Add(clt);
            }

            /////////////
            // Now prepare the clusterLoad item
            /////////////

            loadBehaviors.Clear();
            loadBehaviors.Add(terrainLoad);
            foreach (ClusterLoadType clt in firstLoadTypes)
            {
                // A type whose count was zero never had its group item initialized, so it stays
                // out of the chain.
                if (clt.LoadBehaviors.Count > 0)
                {
                    loadBehaviors.Add(clt.LoadGroupItem);
                }
            }

            foreach (ClusterLoadType clt in lastLoadTypes)
            {
                if (clt.LoadBehaviors.Count > 0)
                {
                    loadBehaviors.Add(clt.LoadGroupItem);
                }
            }

            // The outer chain uses the same Serial and AddBehaviors settings that ProcessLoadType
            // gives each group item.
            loadDescription.Serial = true;
            loadDescription.LoadBehaviors = loadBehaviors;
            loadDescription.AddBehaviors = true;
            clusterLoad.Initialize(loadDescription);

            NoiseContentManager.Initialize();
        }

        /// <summary>
        /// Fills the type's description with the shared Random, the center distance, the cluster
        /// center and a fixed cluster size of 32, then asks the type for a count. It creates that
        /// many behaviors from the type's factory and wraps them in its group item. For example, a
        /// count of 3 makes three behaviors, all initialized with the same LoadDescription instance
        /// while drawing from the one shared Random. A count of zero or less leaves the list empty.
        /// </summary>
        private void ProcessLoadType(Random random,
            float distance, ClusterLoadType clusterLoad)
        {
            // Cleared first so a reused load type holds no behaviors from an earlier load.
            clusterLoad.LoadBehaviors.Clear();
            
            clusterLoad.LoadDescription.Random = random;
            clusterLoad.LoadDescription.Distance = distance;
            clusterLoad.LoadDescription.ClusterCenter = description.Center;
            clusterLoad.LoadDescription.ClusterSize = 32;
            int loadCount = clusterLoad.GetLoadCount(
                clusterLoad.LoadDescription);
            if (loadCount > 0)
            {
                for (int s = 0; s < loadCount; s++)
                {
                    clusterLoad.LoadDescription.Terrain =
                        terrainLoad.Terrain;
                    Behavior b = (Behavior)
                        clusterLoad.LoadFactory.NewObject();
                    b.Initialize(clusterLoad.LoadDescription);
                    clusterLoad.LoadBehaviors.Add(b);
                }
                clusterLoad.LoadGroupDescription.Serial = true;
                clusterLoad.LoadGroupDescription.AddBehaviors = true;
                clusterLoad.LoadGroupDescription.LoadBehaviors =
                    clusterLoad.LoadBehaviors;
                clusterLoad.LoadGroupItem.Initialize(
                    clusterLoad.LoadGroupDescription);
            }
        }

        #endregion

        static Vector2 pos = new Vector2(-256, 0);

        #region Add/RemoveChildren

        /// <summary>
        /// Only clusterLoad is added to the screen directly.
        /// </summary>
        public override void AddChildren(IScreenService ss)
        {
            base.AddChildren(ss);
            ss.Add(clusterLoad);
        }

        #endregion

        #region StateChange Methods

        /// <summary>
        /// Runs once the chain reports back. It rebuilds cbd from the terrain and from each load
        /// type's successful behaviors, frees the load types and reports to the cluster manager. It
        /// then takes the chain and this loader off the screen.
        /// </summary>
        private void ClusterLoadComplete(IBehaviorChild child)
        {
            cbd.Terrain = terrainLoad.Terrain;

            cbd.TreeBehaviors.Clear();
            cbd.StoneBehaviors.Clear();

            cbd.FirstBehaviors.Clear();
            cbd.LastBehaviors.Clear();

            foreach (ClusterLoadType clt in firstLoadTypes)
            {
                ProcessLoadedType(clt, cbd.FirstBehaviors);
            }

            // Freeing by index relies on FirstLoadItems not changing between Initialize and
            // completion, so type s returns to the factory that made it.
            for (int s = 0; s < description.FirstLoadItems.Count; s++)
            {
                this.description.FirstLoadItems[s].Free(firstLoadTypes[s]);
            }

            foreach (ClusterLoadType clt in lastLoadTypes)
            {
                ProcessLoadedType(clt, cbd.LastBehaviors);
            }
            for (int s = 0; s < description.LastLoadItems.Count; s++)
            {
                this.description.LastLoadItems[s].Free(lastLoadTypes[s]);
            }
            
            cbd.Center = this.description.Center;

            cbd.ClusterId.Copy(this.description.ClusterId);
            // The cluster manager is found through the screen's service container and receives
            // both the result and this loader.
            IClusterManagerService c = (IClusterManagerService)
                screenService.Services.GetService(typeof(IClusterManagerService));
            c.ClusterLoaded(cbd, this);

            screenService.Remove(clusterLoad);
            screenService.Remove(this);
        }

        /// <summary>
        /// Each behavior in the group is a LoadBehavior wrapper. On Success, the inner behavior
        /// gets the type's factory as its LoadFactory and joins the given list. Otherwise the
        /// wrapper goes back to the factory. Either way the wrapper leaves the screen.
        /// </summary>
        private void ProcessLoadedType(ClusterLoadType clt,
            List<ClusterItemBehavior> behaviors)
        {
            // Types with no behaviors have no initialized group item, so their Description is not
            // read.
            if (clt.LoadBehaviors.Count > 0)
            {
                BehaviorLoadItemDescription d = (BehaviorLoadItemDescription)
                    clt.LoadGroupItem.Description;
                List<Behavior> bs = d.LoadBehaviors;
                foreach (Behavior b in bs)
                {
                    LoadBehavior lb = (LoadBehavior)b;
                    if (lb.Success)
                    {
                        lb.Behavior.LoadFactory = clt.LoadFactory;
                        behaviors.Add(lb.Behavior);
                    }
                    else
                    {
                        clt.LoadFactory.FreeObject(lb);
                    }

                    screenService.Remove(lb);
                }
            }
        }

        #endregion
    }
}
