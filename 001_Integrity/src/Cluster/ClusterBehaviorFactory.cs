/*
 * A Factory of ClusterBehavior whose Create override builds a new, default-constructed
 * ClusterBehavior each time it is called.
 */
using Integrity.Utils;

namespace Integrity.Cluster
{
    public class ClusterBehaviorFactory : Factory<ClusterBehavior>
    {

        #region Constructors

        public ClusterBehaviorFactory()
            : base()
        {
        }

        #endregion //Constructors

        #region Protected Methods

        protected override ClusterBehavior Create()
        {
            return new ClusterBehavior();
        }

        #endregion //Protected Methods
    }
}
