/*
 * Holds the settings for a cluster behavior: a terrain, a center point, a cluster id and four
 * lists of item behaviors. It also copies all of them from another description of the same type.
 */
using Integrity.Component;
using Integrity.AI;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Integrity.Terrain;

namespace Integrity.Cluster
{
    public class ClusterBehaviorDescription : BehaviorDescription
    {
        public Terrain.Terrain Terrain;
        public Vector3 Center;
        public ClusterId ClusterId;

        public List<ClusterItemBehavior> FirstBehaviors;
        public List<ClusterItemBehavior> TreeBehaviors;
        public List<ClusterItemBehavior> StoneBehaviors;
        public List<ClusterItemBehavior> LastBehaviors;

        public ClusterBehaviorDescription()
        {
            ClusterId = new ClusterId();
            TreeBehaviors = new List<ClusterItemBehavior>();
            StoneBehaviors = new List<ClusterItemBehavior>();
            FirstBehaviors = new List<ClusterItemBehavior>();
            LastBehaviors = new List<ClusterItemBehavior>();
        }

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            ClusterBehaviorDescription cbd =
                (ClusterBehaviorDescription)bd;
            this.Terrain = cbd.Terrain;
            this.Center = cbd.Center;
            // Copy casts its argument, so passing any other BehaviorDescription throws
            // InvalidCastException. The id is copied into this instance's own ClusterId, but the
            // four lists are taken by reference, so adding to a list after the copy changes both
            // descriptions.
            this.ClusterId.Copy(cbd.ClusterId);
            this.TreeBehaviors = cbd.TreeBehaviors;
            this.StoneBehaviors = cbd.StoneBehaviors;
            this.FirstBehaviors = cbd.FirstBehaviors;
            this.LastBehaviors = cbd.LastBehaviors;
        }
    }
}
