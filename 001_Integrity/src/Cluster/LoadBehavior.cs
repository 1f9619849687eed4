/*
 * Base behavior for loading one cluster item: it records whether the load succeeded and holds the
 * item behavior to start once loading ends.
 */
using Integrity.AI;
using Integrity.Screen;
using Integrity.Screen.Play;
using Integrity.GameMap;
using Integrity.Utils;
using Integrity.Work;

namespace Integrity.Cluster
{
    public class LoadBehavior
        : Behavior
    {
        public bool Success;

        public ClusterItemBehavior Behavior;

        public LoadBehavior()
            : base()
        {

        }        
    }
}
