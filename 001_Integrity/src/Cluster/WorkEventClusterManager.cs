/*
 * Finds the square of cluster ids around the camera on the X/Z grid and queues a copy of each one
 * not yet in LoadedClusters. Ids come from a pooled factory, and ids from one run are freed at the
 * start of the next. So ids left in ClustersToCreate stay valid only until Execute runs again.
 */
using System.Collections.Generic;
using Integrity;
using Integrity.Work;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Integrity.Cluster
{
    public class WorkEventClusterManager : WorkEvent
    {
        public int ClusterSize = 31; //it's an odd number so that we can use a detail cluster to perfectly hide the transition between an x2 and an x4
        public int MaxSize = 4095;
        public Vector3 CameraPosition;
        public int SurroundClusterCount = 5;
        public List<ClusterId> ClustersToCreate = new List<ClusterId>();
        public Dictionary<ClusterId, ClusterId> LoadedClusters;
        public ClusterIdFactory idFactory = new ClusterIdFactory();

        Dictionary<ClusterId, ClusterId> surroundingClusters = new Dictionary<ClusterId, ClusterId>();

        /// <summary>
        /// The order matters: the surrounding ids are rebuilt first, then last run's queue is
        /// freed, then missing clusters are queued, so ClustersToCreate holds only this run's
        /// result when the base event runs.
        /// </summary>
        public override void Execute(LibNoise.Xna.Yield yield)
        {
            DetermineSurroundingClusters(surroundingClusters);

            foreach (ClusterId c in ClustersToCreate)
            {
                idFactory.Free(c);
            }
            ClustersToCreate.Clear();

            lock (LoadedClusters)
            foreach (ClusterId c in surroundingClusters.Keys)
            {
                //if haven't loaded cluster, then put it in the load template
                if (!LoadedClusters.ContainsKey(c))
                {
                    // A fresh pooled id is filled by Copy instead of adding c itself, because c
                    // goes back to the factory on the next DetermineSurroundingClusters call.
                    ClusterId cid = idFactory.New();
                    cid.Copy(c);
                    ClustersToCreate.Add(cid);
                }
            }

            base.Execute(yield);
        }

        public void DetermineSurroundingClusters(Dictionary<ClusterId, ClusterId> surrounding)
        {
            // Execute passes this same field as the argument, so the ids freed here are exactly
            // the ones cleared below.
            foreach (ClusterId c in surroundingClusters.Keys)
            {
                idFactory.Free(c);
            }
            surrounding.Clear();

            //bounds of surrounding clusters
            int surroundingBeginX = (int)CameraPosition.X / ClusterSize;
            // Example: camera X 100, ClusterSize 31 and count 5 give 100/31 = 3, then begin 3 - 2
            // = 1 and end 1 + 4 = 5, which is five columns centred on 3.
            surroundingBeginX -= (SurroundClusterCount / 2);
            int surroundingEndX = surroundingBeginX + (SurroundClusterCount - 1);
            // End is computed before begin is clamped, so the window shrinks near the origin: X 10
            // gives begin -2, raised to 0, and end 2, which is three columns.
            if (surroundingBeginX < 0) surroundingBeginX = 0;
            if (surroundingEndX > MaxSize) surroundingEndX = MaxSize;

            int surroundingBeginZ = (int)CameraPosition.Z / ClusterSize;
            surroundingBeginZ -= (SurroundClusterCount / 2);
            int surroundingEndZ = surroundingBeginZ + (SurroundClusterCount - 1);
            if (surroundingBeginZ < 0) surroundingBeginZ = 0;
            if (surroundingEndZ > MaxSize) surroundingEndZ = MaxSize;

            for (int x = surroundingBeginX; x <= surroundingEndX; ++x)
            {
                for (int z = surroundingBeginZ; z <= surroundingEndZ; ++z)
                {
                    ClusterId cid = idFactory.New();
                    cid.X = x;
                    cid.Z = z;
                    surrounding.Add(cid, cid);
                }
            }
        }
    }
}
