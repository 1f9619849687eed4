/*
 * Base description for items placed in clusters; Copy copies the base fields, then shares the load
 * behavior reference.
 */
using Integrity.AI;
using Integrity.Component;
namespace Integrity.Cluster {
    public class ClusterItemBehaviorDescription : BehaviorDescription {
        public LoadBehavior LoadBehavior;

        public override void Copy(BehaviorDescription bd) {
            base.Copy(bd);
            ClusterItemBehaviorDescription cibd = (ClusterItemBehaviorDescription)bd;
            LoadBehavior = cibd.LoadBehavior;
        }
    }
}
