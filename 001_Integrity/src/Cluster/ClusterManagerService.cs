using Integrity.Screen;
using Integrity.Terrain;
using Integrity.Component;
using Integrity.Utils;
using Integrity.Work;
using Integrity.AI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Stone;
using Integrity.Tree;
using Microsoft.Xna.Framework.Audio;
using Integrity.Audio;
using Integrity.Player;
using Integrity.Screen.Play;
using Integrity.Collision;
using Integrity.GameMap;

namespace Integrity.Cluster
{
    /// <summary>
    /// Returns how many load behaviors a cluster load type creates for the given description.
    /// </summary>
    public delegate int GetLoadCount(LoadBehaviorDescription loadBehaviorDescription);

    public interface IClusterManagerService
    {
        void RegisterAllClustersLoadEvent(WorkEvent workEvent);
        void UnRegisterAllClustersLoadEvent(WorkEvent workEvent);

        /// <summary>
        /// This method is for registering behaviors that will be
        /// called EVERY time cluster loading starts. This will occur when
        /// approaching a new cluster or when one if given a new cluster map.
        /// </summary>
        /// <param name="clt"></param>
        void RegisterFirstClusterLoadType(Factory<ClusterLoadType> clt);
        /// <summary>
        /// Like RegisterFirstClusterLoadType, but these types load after the first ones.
        /// </summary>
        void RegisterLastClusterLoadType(Factory<ClusterLoadType> cltFactory);

        /// <summary>
        /// Unregister the behavior if the Register* method has
        /// been previously called.
        /// </summary>
        /// <param name="clt"></param>
        void UnRegisterFirstClusterLoadType(Factory<ClusterLoadType> clt);
        void UnRegisterLastClusterLoadType(Factory<ClusterLoadType> cltFactory);
        
        void ClusterLoaded(ClusterBehaviorDescription cbd, ClusterBehaviorLoad cbl);
        void ClusterUnLoaded(ClusterId ci, ClusterBehavior cb);

        bool IsOnHeightmap(Vector3 pos);
        float GetHeight(Vector3 pos);
        /// <summary>
        /// Returns null when the ray hits nothing.
        /// </summary>
        float? Collide(Ray r, MapCell cell);
    }
}
