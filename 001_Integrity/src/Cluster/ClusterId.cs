/*
 * Identifies a terrain cluster by its X and Z grid coordinates, with equality and hashing that
 * ignore TerrainId.
 */
using System;
using Integrity.Utils;
using Integrity.Noise;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Integrity.Screen;

namespace Integrity.Cluster
{
    public class ClusterId 
    {
        public int X;
        public int Z;
        public TerrainId TerrainId;

        public override int GetHashCode()
        {
            // Distinct clusters can share a hash: (1, 0) and (0, 128) both give 128, and Equals
            // then tells them apart.
            return X * 128 + Z;
        }

        public override bool Equals(Object obj)
        {
            ClusterId cid = (ClusterId)obj;
            return cid.X == X && cid.Z == Z;
        }

        public void Copy(ClusterId ci)
        {
            X = ci.X;
            Z = ci.Z;
            TerrainId = ci.TerrainId;
        }
    }
}
