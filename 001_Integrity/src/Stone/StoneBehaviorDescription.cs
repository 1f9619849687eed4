/*
 * Cluster item description for a stone; Copy copies the base fields, including the load behavior,
 * then shares the stone's textured component by reference.
 */
using Integrity.AI;
using Integrity.Component;
using Integrity.Cluster;

namespace Integrity.Stone {
    public class StoneBehaviorDescription : ClusterItemBehaviorDescription {
        public TexturedComponent Stone;

        public override void Copy(BehaviorDescription bd) {
            base.Copy(bd);
            StoneBehaviorDescription tbd = (StoneBehaviorDescription)bd;
            Stone = tbd.Stone;
        }
    }
}
