/*
 * Stone loading settings; Copy forwards to the load base, whose cast accepts any
 * LoadBehaviorDescription as source.
 */
using Integrity.Cluster;
using Integrity.AI;

namespace Integrity.Stone
{
    public class StoneLoadBehaviorDescription : LoadBehaviorDescription
    {
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
        }
    }
}
