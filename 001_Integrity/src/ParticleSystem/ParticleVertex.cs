/*
 * Defines the per-vertex layout of particle vertex buffers. The struct's field order matches a
 * VertexDeclaration that the static constructor builds once. Shaders read the fields through the
 * usages and indices declared there. SizeInBytes equals the end of the last element, 32 + 4.
 */
namespace Integrity.ParticleSystem
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Graphics.PackedVector;
    using System;

    public struct ParticleVertex
    {
        /// <summary>
        /// Declared as Position index 0, while the Position field below uses Position index 1, so
        /// shader inputs must use those indices.
        /// </summary>
        public Short2 Corner;
        public Vector3 Position;
        public Vector3 Velocity;
        public Color Random;
        /// <summary>
        /// Read by the shader as TextureCoordinate 0, which holds a single float.
        /// </summary>
        public float Time;
        public static readonly VertexDeclaration VertexDeclaration;
        /// <summary>
        /// Short2 (4) + Vector3 (12) + Vector3 (12) + Color (4) + float (4).
        /// </summary>
        public const int SizeInBytes = 36;
        static ParticleVertex()
        {
            VertexElement[] elements = new VertexElement[5];
            // The offsets must match the field order: 0, 4, 16, 28 and 32.
            // Velocity is passed through the Normal slot.
            elements[0] = new VertexElement(0, VertexElementFormat.Short2, VertexElementUsage.Position, 0);
            elements[1] = new VertexElement(4, VertexElementFormat.Vector3, VertexElementUsage.Position, 1);
            elements[2] = new VertexElement(16, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0);
            elements[3] = new VertexElement(28, VertexElementFormat.Color, VertexElementUsage.Color, 0);
            elements[4] = new VertexElement(32, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 0);
            VertexDeclaration = new VertexDeclaration(elements);
        }
    }
}
