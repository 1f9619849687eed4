/*
 * Supplies new ClusterId instances to the generic Factory base whenever it calls Create.
 */
using Integrity.Utils;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace Integrity.Cluster
{
    public class ClusterIdFactory : Factory<ClusterId>
    {
        protected override ClusterId Create()
        {
            return new ClusterId();
        }

    }
}
