/*
 * Allocates storage for a terrain: a height grid at the given width and height, and vertex and
 * index arrays with matching write-only GPU buffers. The arrays and buffers are sized for a grid
 * scaled by the scale factor. The constructor zeroes the normals but fills in no positions or
 * indices and writes nothing to the buffers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Utils;

namespace Integrity.Terrain
{
    /// <summary>
    /// Stores important data about the terrain.
    /// </summary>
    public class TerrainData
    {
        public float[,] Heights;
        public TerrainHeightMap HeightMap;
        public Vector2 Size;
        public VertexBuffer TerrainVertexBuffer;
        public IndexBuffer TerrainIndexBuffer;

        public int NumberOfVertices;
        public int PrimitiveCount;

        public VertexMultitextured[] Vertices;
        public int[] Indices;
        public float Bumpiness = 50.0f;

        /// <summary>
        /// Initializes the terrain data and its vertex and index buffers.
        /// </summary>
        public TerrainData(Game game, int width, int height, float scale, float bumpiness)
        {
            Size = new Vector2(width, height);
            Heights = new float[width, height];
            HeightMap = new TerrainHeightMap();

            // The scaled sizes are truncated: a width of 257 with a scale of 0.5 gives 128
            // columns.
            int newWidth = (int)(width * scale);
            int newHeight = (int)(height * scale);
            Bumpiness = bumpiness;

            Vertices = new VertexMultitextured[newWidth * newHeight];
            int i;
            for (i = 0; i < Vertices.Length; i++)
                Vertices[i].Normal = new Vector3(0, 0, 0);

            // Six indices per grid cell, two triangles each: a 128 by 128 vertex grid has 127 by
            // 127 cells and needs 96,774 indices.
            Indices = new int[(newWidth - 1) * (newHeight - 1) * 6];

            VertexDeclaration vertexDec = new VertexDeclaration(VertexMultitextured.VertexElements);

            TerrainVertexBuffer = new VertexBuffer(game.GraphicsDevice, vertexDec, Vertices.Length, BufferUsage.WriteOnly);
            // typeof(int) makes each index a 32-bit value, matching the int array.
            TerrainIndexBuffer = new IndexBuffer(game.GraphicsDevice, typeof(int), Indices.Length, BufferUsage.WriteOnly);
        }

        // ----------------------------------------

        public struct VertexMultitextured
        {
            public Vector3 Position;
            public Vector3 Normal;
            public Vector4 TextureCoordinate;
            public Vector4 TexWeights;

            /// <summary>
            /// 14 floats of 4 bytes each (3 position, 3 normal, 4 texture coordinate, 4 weights)
            /// give 56 bytes, which matches the offsets below.
            /// </summary>
            public static int SizeInBytes = 14 * 4;
            /// <summary>
            /// Byte offsets are 0 for position, 12 for normal, 24 for the first texture coordinate
            /// and 40 for the second, usage index 1, which carries TexWeights; the order must match
            /// the struct's field order.
            /// </summary>
            public static VertexElement[] VertexElements = new VertexElement[]
            {
                new VertexElement( 0, VertexElementFormat.Vector3, 
                    VertexElementUsage.Position, 0 ),
                new VertexElement( sizeof(float) * 3, 
                    VertexElementFormat.Vector3, 
                    VertexElementUsage.Normal, 0),
                new VertexElement( sizeof(float) * 6, 
                    VertexElementFormat.Vector4, 
                    VertexElementUsage.TextureCoordinate, 0),
                new VertexElement( sizeof(float) * 10, 
                    VertexElementFormat.Vector4, 
                    VertexElementUsage.TextureCoordinate, 1),
            };
        }
    }
}
