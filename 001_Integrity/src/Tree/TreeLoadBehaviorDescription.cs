using Integrity.AI;
using Integrity.Cluster;

namespace Integrity.Tree
{
    /// <summary>
    /// Defines a tree description having only the cluster load behavior
    /// description component.  Also defines the copy method.
    /// </summary>
    public class TreeLoadBehaviorDescription : LoadBehaviorDescription
    {
        /// <summary>
        /// This description adds no fields, so copying only passes through to the base.
        /// </summary>
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
        }
    }
}
