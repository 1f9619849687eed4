/*
 * Settings for cluster loading: a shared Random, a terrain, a center point, a distance and a
 * cluster size that defaults to 32, all taken over by Copy.
 */
using System;
using Integrity.AI;
using Microsoft.Xna.Framework;
using Integrity.Terrain;

namespace Integrity.Cluster
{
    public class LoadBehaviorDescription : BehaviorDescription
    {
        public Random Random;
        public int ClusterSize = 32;
        public float Distance;
        public Vector3 ClusterCenter;
        public Terrain.Terrain Terrain;

        /// <summary>
        /// Random and Terrain are copied as references, so both descriptions then share one
        /// generator and one terrain, while ClusterCenter is a struct and is copied by value; the
        /// cast throws InvalidCastException if bd is another behavior type.
        /// </summary>
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            LoadBehaviorDescription lbd = (LoadBehaviorDescription)bd;
            Random = lbd.Random;
            ClusterSize = lbd.ClusterSize;
            ClusterCenter = lbd.ClusterCenter;
            Terrain = lbd.Terrain;
            Distance = lbd.Distance;
        }
    }
}
