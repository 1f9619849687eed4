/*
 * Cluster item behavior that, when its children are removed, returns the description's
 * LoadBehavior to LoadFactory, which must be set by then.
 */
using Integrity.AI;
using Integrity.Screen;
using Integrity.Utils;

namespace Integrity.Cluster
{
    public class ClusterItemBehavior : Behavior
    {
        
        public IFactory LoadFactory;

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);

            ClusterItemBehaviorDescription cibd = (ClusterItemBehaviorDescription) this.Description;
            LoadFactory.FreeObject(cibd.LoadBehavior);
        }
    }
}
