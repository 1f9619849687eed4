using Integrity.AI;
using Integrity.Cluster;
using Integrity.Stone;
using Integrity.Work;
using Integrity.Utils;
using Microsoft.Xna.Framework;

namespace Integrity.Stone
{
    /// <summary>
    /// This factory constructs the load behaviors for Stone.
    /// </summary>
    public class StoneLoadBehaviorFactory : Factory<StoneLoadBehavior>
    {
        /// <summary>
        /// Create a new StoneLoadBehavior.
        /// </summary>
        /// <returns>A new StoneLoadBehavior.</returns>
        protected override StoneLoadBehavior Create()
        {
            // The factory creates a new StoneLoadBehavior whenever the base Factory asks for one.
            return new StoneLoadBehavior();
        }
    }
}
