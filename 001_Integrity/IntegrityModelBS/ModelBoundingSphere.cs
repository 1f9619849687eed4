using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace IntegrityModelBS
{
    /// <summary>
    /// The bounding sphere of one mesh, with finer spheres for its parts.
    /// </summary>
    public class MeshBoundingSphere
    {
        public BoundingSphere Bounds;
        public List<BoundingSphere> SubMeshBounds = new List<BoundingSphere>();
    }

    /// <summary>
    /// The bounding sphere of a whole model and of each of its meshes. Mesh spheres are taken
    /// from a shared pool on Copy and given back on Dispose.
    /// </summary>
    public class ModelBoundingSphere
    {
        static Stack<MeshBoundingSphere> pool = new Stack<MeshBoundingSphere>();

        public BoundingSphere Bounds;
        public List<MeshBoundingSphere> MeshBounds = new List<MeshBoundingSphere>();

        /// <summary>
        /// Drops the pooled mesh spheres, so the next map starts from nothing.
        /// </summary>
        public static void ResetFactory()
        {
            lock (pool) pool.Clear();
        }

        static MeshBoundingSphere Take()
        {
            lock (pool) return pool.Count > 0 ? pool.Pop() : new MeshBoundingSphere();
        }

        /// <summary>
        /// Makes this a deep copy of source.
        /// </summary>
        public void Copy(ModelBoundingSphere source)
        {
            if (source == this) return;
            Dispose();
            Bounds = source.Bounds;
            foreach (MeshBoundingSphere m in source.MeshBounds)
            {
                MeshBoundingSphere n = Take();
                n.Bounds = m.Bounds;
                n.SubMeshBounds.AddRange(m.SubMeshBounds);
                MeshBounds.Add(n);
            }
        }

        /// <summary>
        /// Writes origin, moved by world, into this. Origin and this must have the same meshes;
        /// they may be the same object.
        /// </summary>
        public void Update(ModelBoundingSphere origin, ref Matrix world)
        {
            Bounds = origin.Bounds.Transform(world);
            for (int i = 0; i < MeshBounds.Count; i++)
            {
                MeshBoundingSphere from = origin.MeshBounds[i];
                MeshBoundingSphere to = MeshBounds[i];
                to.Bounds = from.Bounds.Transform(world);
                for (int j = 0; j < to.SubMeshBounds.Count; j++)
                    to.SubMeshBounds[j] = from.SubMeshBounds[j].Transform(world);
            }
        }

        /// <summary>
        /// True when the sphere touches the model's sphere and, where the model has meshes, one of
        /// their spheres.
        /// </summary>
        public bool Intersects(BoundingSphere sphere)
        {
            if (!Bounds.Intersects(sphere)) return false;
            if (MeshBounds.Count == 0) return true;
            foreach (MeshBoundingSphere m in MeshBounds)
                if (m.Bounds.Intersects(sphere)) return true;
            return false;
        }

        /// <summary>
        /// Sets hit to the distance along the ray to the model's sphere, or null when it misses.
        /// </summary>
        public void Intersect(ref Ray ray, ref float? hit)
        {
            hit = ray.Intersects(Bounds);
        }

        /// <summary>
        /// Gives the mesh spheres back to the pool.
        /// </summary>
        public void Dispose()
        {
            lock (pool)
            {
                foreach (MeshBoundingSphere m in MeshBounds)
                {
                    m.SubMeshBounds.Clear();
                    pool.Push(m);
                }
            }
            MeshBounds.Clear();
        }
    }
}
