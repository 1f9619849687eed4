/*
 * Behavior description for the cluster manager. It adds no members or setup to
 * BehaviorDescription, so everything it carries comes from the base class.
 */
using Integrity.AI;
using Integrity.Screen;
using Integrity.Work;
using Integrity.Terrain;
using Integrity.Tree;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Noise;
using Microsoft.Xna.Framework;
using Integrity.GameMap;
using Integrity.Utils;
using LTreesLibrary;
using Integrity.Component;
using System.Xml.Serialization;

namespace Integrity.Cluster
{
    public class ClusterManagerBehaviorDescription : BehaviorDescription
    {
        public ClusterManagerBehaviorDescription()
        { 
        }
    }
}
