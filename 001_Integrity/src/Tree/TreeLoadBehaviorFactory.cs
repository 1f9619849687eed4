/*
 * Gives the generic Factory base a new TreeLoadBehavior each time it calls Create, with no further
 * setup.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Integrity.Cluster;
using Integrity.Utils;

namespace Integrity.Tree
{
    public class TreeLoadBehaviorFactory : Factory<TreeLoadBehavior>
    {
        protected override TreeLoadBehavior Create()
        {
            return new TreeLoadBehavior();
        }
    }

}
