/*
 * Keeps the set of loaded terrain clusters in step with the camera and answers height and ray
 * queries against them. A sleep event fires SleepEventComplete, which queues a scan with the
 * camera position. ClusterEventComplete starts one load behavior per cluster the scan asks for and
 * counts them, and each ClusterLoaded records its cluster and counts down. When the count reaches
 * zero, the snapshot of loaded ids shared with the scan is rebuilt and the next scan is queued at
 * once; a scan that asks for nothing instead completes every registered all-loaded event and
 * re-arms the sleep. Heights come from the loaded cluster containing a point, at 31 units per
 * cluster.
 */
using System.Collections.Generic;
using Integrity.AI;
using Integrity.Screen;
using Microsoft.Xna.Framework;
using Integrity.Utils;
using Integrity.Terrain;
using Integrity.Noise;
using Integrity.Work;
using Integrity.Tree;
using Integrity.Sleep;
using Integrity.GameMap;
using Integrity.Camera;

namespace Integrity.Cluster
{
    public class ClusterManagerBehavior : Behavior, IClusterManagerService
    {
        /// <summary>
        /// Pools ids for the workClusters snapshot; heightIdFactory is a separate pool used only
        /// under its own lock by the height queries.
        /// </summary>
        private ClusterIdFactory idFactory = new ClusterIdFactory();
        private ClusterIdFactory heightIdFactory = new ClusterIdFactory();
        private ClusterBehaviorLoadFactory loadFactory = new ClusterBehaviorLoadFactory();
        private ClusterBehaviorFactory behaviorFactory = new ClusterBehaviorFactory();

        private Dictionary<ClusterId, ClusterBehaviorLoad> loadedClusters;
        /// <summary>
        /// Copies of the loaded cluster ids, keyed by themselves; the constructor hands this same
        /// dictionary object to the scan event as LoadedClusters.
        /// </summary>
        private Dictionary<ClusterId, ClusterId> workClusters;
        private WorkEventClusterManager clusterEvent;
        private StateChange clusterEventComplete;
        /// <summary>
        /// Loads started by the last scan that have not yet reported through ClusterLoaded.
        /// </summary>
        private int clusterWaitCount;

        private List<WorkEvent> allClusterLoadEvents = new List<WorkEvent>();

        private WorkEventSleep sleepEvent;
        private StateChange sleepEventComplete;
        private ISleepService sleepService;

        private ICameraService cameraService;

        private LeafSorter leafSorter;

        public ClusterManagerBehavior()
        {
            loadedClusters = new Dictionary<ClusterId,ClusterBehaviorLoad>();
            workClusters = new Dictionary<ClusterId, ClusterId>();
            clusterEvent = new WorkEventClusterManager();
            clusterEvent.LoadedClusters = workClusters;
            clusterEventComplete = new StateChange(ClusterEventComplete);
            // Both events are registered here once; later rounds only re-queue them through
            // AddToQueue and AddSleepEvent.
            Register(clusterEvent, clusterEventComplete);
            sleepEvent = new WorkEventSleep();
            sleepEvent.SleepTime = 0.25;
            sleepEventComplete = new StateChange(SleepEventComplete);
            Register(sleepEvent, sleepEventComplete);
            leafSorter = new LeafSorter();
            Description = new ClusterManagerBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            // The sleep service comes from the global screen and the camera service from this
            // screen, and this manager is published as IClusterManagerService for other behaviors
            // on it.
            sleepService = (ISleepService)ScreenManager.Instance.GlobalScreen.Services.GetService(typeof(ISleepService));
            sleepService.AddSleepEvent(sleepEvent);
            cameraService = (ICameraService)screenService.Services.GetService(typeof(ICameraService));
            screenService.Services.AddService(typeof(IClusterManagerService), this);

            leafSorter.Initialize(new BehaviorDescription());
            screenService.Add(leafSorter);
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Remove(leafSorter);
        }

        private void ClusterEventComplete(IBehaviorChild child)
        { 
            foreach(ClusterId ci in clusterEvent.ClustersToCreate)
            {
                clusterWaitCount++;
                ClusterBehaviorLoad cbl = loadFactory.New(ci);
                screenService.Add(cbl);
            }
            // Zero means the scan asked for nothing new, so every cluster is in place: waiting
            // events are completed and the cycle goes back to sleeping. Otherwise the cycle
            // resumes from ClusterLoaded.
            if (clusterWaitCount == 0)
            {
                foreach (WorkEvent we in allClusterLoadEvents)
                {
                    we.Complete();
                }
                sleepService.AddSleepEvent(sleepEvent);
            }
        }

        public void ClusterLoaded(ClusterBehaviorDescription cbd, ClusterBehaviorLoad cbl)
        {
            // Dictionary.Add throws ArgumentException if the same cluster id is reported loaded
            // twice.
            loadedClusters.Add(cbd.ClusterId, cbl);
            clusterWaitCount--;
            if (clusterWaitCount == 0)
            {
                // The old snapshot ids go back to the pool before fresh copies of every loaded id
                // replace them, so the next scan sees exactly the loaded set.
                foreach (ClusterId ci in workClusters.Keys)
                {
                    idFactory.Free(ci);
                }
                workClusters.Clear();


                foreach (ClusterId ci in loadedClusters.Keys)
                {
                    ClusterId newCi = idFactory.New();
                    newCi.Copy(ci);
                    workClusters.Add(newCi, newCi);
                }
                // Called directly rather than waiting on the sleep event, so the next scan follows
                // immediately after a round of loads.
                SleepEventComplete(null);
            }

            // Each loaded cluster also gets a pooled ClusterBehavior initialized from its
            // description and added to the screen.
            ClusterBehavior behav = behaviorFactory.New();
            behav.Initialize(cbd);
            screenService.Add(behav);
        }

        /// <summary>
        /// Reverses a load: unloads the cluster's terrain data, returns its load behavior and
        /// cluster behavior to their pools, and drops it from both the loaded set and the snapshot.
        /// </summary>
        public void ClusterUnLoaded(ClusterId ci, ClusterBehavior cb)
        {
            NoiseContentManager.Instance.UnloadTerrainData(ci.TerrainId);
            loadFactory.Free(loadedClusters[ci]);
            loadedClusters.Remove(ci);
            // The scan must see it gone, or it never asks for this cluster again.
            lock (workClusters) workClusters.Remove(ci);
            behaviorFactory.Free(cb);
        }

        public void RegisterAllClustersLoadEvent(WorkEvent we)
        {
            allClusterLoadEvents.Add(we);
        }

        public void UnRegisterAllClustersLoadEvent(WorkEvent we)
        {
            allClusterLoadEvents.Remove(we);
        }

 
        private void SleepEventComplete(IBehaviorChild child)
        {
            clusterEvent.CameraPosition = cameraService.UpdateDescription.Position;
            clusterEvent.AddToQueue();
        }

        public void RegisterFirstClusterLoadType(Factory<ClusterLoadType> cltFactory)
        {
            loadFactory.AddFirstClusterLoadType(cltFactory);
        }

        public void RegisterLastClusterLoadType(Factory<ClusterLoadType> cltFactory)
        {
            loadFactory.AddLastClusterLoadType(cltFactory);
        }

        public void UnRegisterFirstClusterLoadType(Factory<ClusterLoadType> cltFactory)
        {
            loadFactory.RemoveFirstClusterLoadType(cltFactory);
        }

        public void UnRegisterLastClusterLoadType(Factory<ClusterLoadType> cltFactory)
        {
            loadFactory.RemoveLastClusterLoadType(cltFactory);
        }

        /// <summary>
        /// Clusters are 31 units wide: pos.X 70 gives id.X 2, and -10 gives -1 (rounded down).
        /// </summary>
        public bool IsOnHeightmap(Vector3 pos) 
        {
            bool result = false;
            ClusterId id;
            // The pooled id is reused between calls, so the lock keeps concurrent height queries
            // from sharing one id.
            lock(heightIdFactory)
            {
                id = heightIdFactory.New();
                id.X = (int)System.Math.Floor(pos.X / 31.0f);
                id.Z = (int)System.Math.Floor(pos.Z / 31.0f);
                if (loadedClusters.ContainsKey(id))
                {
                    result = true;

                }
                heightIdFactory.Free(id);

            }
            return result;
        }

        /// <summary>
        /// Returns -1000 when the point lies in no loaded cluster, as the private overload does.
        /// </summary>
        public float GetHeight(Vector3 pos)
        {
            float height = 0;
            ClusterId id;
            lock (heightIdFactory)
            {
                id = heightIdFactory.New();
                id.X = (int)System.Math.Floor(pos.X / 31.0f);
                id.Z = (int)System.Math.Floor(pos.Z / 31.0f);
                height = GetHeight(pos, id);
                heightIdFactory.Free(id);

            }
            return height;
        }

        private float GetHeight(Vector3 pos, ClusterId ci)
        {
            float zero = 0;
            if (loadedClusters.ContainsKey(ci))
            {
                ClusterBehaviorLoad cbl = loadedClusters[ci];
                TerrainDescription td = cbl.TerrainDescription;
                TerrainHeightMap thm = td.TerrainData.HeightMap;

                // Converts to cluster-local coordinates and flips Z before sampling: pos (70, y,
                // 40) in cluster (2, 1) becomes X 8 and Z 31 - 9 = 22.
                pos.X -= ci.X * 31;
                pos.Z -= ci.Z * 31;
                pos.Z = 31.0f - pos.Z;
                zero = thm.GetHeight(pos);
            } 
            else
            {
                return -1000;
            }
            return zero;
        }

        /// <summary>
        /// Bounds the unit map cell by an axis-aligned box spanning the lowest to highest terrain
        /// height at its four corners, and returns the ray's distance to that box, or null on a
        /// miss.
        /// </summary>
        public float? Collide(Ray r, MapCell cell)
        {
            int minX = cell.X;
            int maxX = cell.X + 1;
            int minZ = cell.Z;
            int maxZ = cell.Z + 1;

            float minY = float.MaxValue;
            float maxY = float.MinValue;

            Vector3 v = Vector3.Zero;

            // For cell (3, 5) this samples (3,5), (3,6), (4,5) and (4,6); a corner in an unloaded
            // cluster reads -1000 and pulls minY down to it.
            for (int i = minX; i <= maxX; i++)
            {
                for (int j = minZ; j <= maxZ; j++)
                {
                    v.X = i;
                    v.Y = 0;
                    v.Z = j;
                    float val = GetHeight(v);
                    if (val < minY)
                    {
                        minY = val;
                    }
                    if (val > maxY)
                    {
                        maxY = val;
                    }
                }
            }
            v.X = minX;
            v.Y = minY;
            v.Z = minZ;
            BoundingBox bb = new BoundingBox();
            bb.Min = v;
            v.X = maxX;
            v.Y = maxY;
            v.Z = maxZ;
            bb.Max = v;
            return r.Intersects(bb);
        }
    }

}
