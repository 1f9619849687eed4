/*
 * Work event that turns noise into a terrain mesh. Execute fills the terrain's height map from the
 * noise, builds a grid of vertices with positions, texture coordinates and four height-based
 * texture weights, adds two triangles per grid cell, sums face normals into each vertex, uploads
 * vertices and indices to the terrain's buffers, records the vertex and primitive counts, and
 * finally runs the base Execute. Each step reads what the one before it wrote, so the order
 * matters, and TerrainData's arrays must already be sized for the scaled grid.
 */
using System;
using Microsoft.Xna.Framework;
using LibNoise.Xna;
using Integrity.Terrain;
using Integrity.Work;

namespace Integrity.Noise {
    public class WorkEventCreateHeightMap : WorkEvent {
        public TerrainData TerrainData;
        public Noise2D Noise;
        public float Scale;
        private float[,] heights;
        public int Width;
        public int Height;
        public WorkEventCreateHeightMap() : base() {

        }
        public WorkEventCreateHeightMap(int width, int height)
            : base() {
                Width = width;
                Height = height;
        }

        public override void Execute(Yield yield) {
            CalculateHeightMap(yield);
            SetUpTerrainVertices();
            SetUpTerrainIndices();
            CalculateNormals(TerrainData.Vertices, TerrainData.Indices);
            CopyToTerrainBuffers(TerrainData.Vertices, TerrainData.Indices);


            TerrainData.NumberOfVertices = TerrainData.Vertices.Length;
            TerrainData.PrimitiveCount = TerrainData.Indices.Length / 3;
            base.Execute(yield);
        }

        #region Terrain Stuff
        private void CalculateHeightMap(Yield yield) {
            //Calculates a heightMap from the noise and applies it using the sent scale.
            heights = Noise.GetHeightData(TerrainData.Heights, TerrainData.Bumpiness, yield);
            TerrainData.HeightMap.SetHeights(heights, Scale);
        }
        private void SetUpTerrainVertices() {
            // The grid size is the configured size times Scale, truncated: 32 with Scale 1 gives
            // 32, with Scale 0.5 gives 16.
            int width = (int)(Width * Scale);
            int height = (int)(Height * Scale);

            TerrainHeightMap map = TerrainData.HeightMap;

            for (int x = 0; x < width; x++) {
                for (int z = 0; z < height; z++) {
                    // Vertices are stored row by row at x + z * width, and z is negated so rows
                    // advance toward negative Z.
                    TerrainData.Vertices[x + z * width].Position = new Vector3(x, map.GetHeight(x, z), -z);
                    // Texture coordinates run past 1 and repeat; x = 31 gives 31 / 23.25, about
                    // 1.33.
                    TerrainData.Vertices[x + z * width].TextureCoordinate.X = x / 23.25f;
                    TerrainData.Vertices[x + z * width].TextureCoordinate.Y = z / 23.25f;

                    float vertexHeight = map.GetHeight(x, z);
                    // Each weight is a tent centred on 0, 85, 170 or 255 that reaches zero 63
                    // units away; height 120 gives Y = 1 - 35/63 ≈ 0.44, Z = 1 - 50/63 ≈ 0.21, and
                    // the others 0.
                    TerrainData.Vertices[x + z * width].TexWeights.X = MathHelper.Clamp(1.0f - Math.Abs(vertexHeight - 0) / 63, 0, 1);
                    TerrainData.Vertices[x + z * width].TexWeights.Y = MathHelper.Clamp(1.0f - Math.Abs(vertexHeight - 85) / 63, 0, 1);
                    TerrainData.Vertices[x + z * width].TexWeights.Z = MathHelper.Clamp(1.0f - Math.Abs(vertexHeight - 170) / 63, 0, 1);
                    TerrainData.Vertices[x + z * width].TexWeights.W = MathHelper.Clamp(1.0f - Math.Abs(vertexHeight - 255) / 63, 0, 1);

                    float totalWeight = TerrainData.Vertices[x + z * width].TexWeights.X;
                    totalWeight += TerrainData.Vertices[x + z * width].TexWeights.Y;
                    totalWeight += TerrainData.Vertices[x + z * width].TexWeights.Z;
                    totalWeight += TerrainData.Vertices[x + z * width].TexWeights.W;

                    // Dividing by the sum makes the four weights add to 1; the example becomes Y ≈
                    // 0.68, Z ≈ 0.32.
                    TerrainData.Vertices[x + z * width].TexWeights.X /= totalWeight;
                    TerrainData.Vertices[x + z * width].TexWeights.Y /= totalWeight;
                    TerrainData.Vertices[x + z * width].TexWeights.Z /= totalWeight;
                    TerrainData.Vertices[x + z * width].TexWeights.W /= totalWeight;
                }

            }
        }
        private void SetUpTerrainIndices() {
            int width = (int)(Width * Scale);
            int height = (int)(Height * Scale);

            int counter = 0;
            // Each cell between two rows and two columns yields two triangles, so a 32 by 32 grid
            // writes 31 * 31 * 6 = 5766 indices, which Execute turns into 1922 primitives.
            for (int z = 0; z < height - 1; z++) {
                for (int x = 0; x < width - 1; x++) {
                    int lowerLeft = x + z * width;
                    int lowerRight = (x + 1) + z * width;
                    int topLeft = x + (z + 1) * width;
                    int topRight = (x + 1) + (z + 1) * width;

                    // Both triangles use the same winding, topLeft first, which sets the direction
                    // of the cross products computed below.
                    TerrainData.Indices[counter++] = topLeft;
                    TerrainData.Indices[counter++] = lowerRight;
                    TerrainData.Indices[counter++] = lowerLeft;

                    TerrainData.Indices[counter++] = topLeft;
                    TerrainData.Indices[counter++] = topRight;
                    TerrainData.Indices[counter++] = lowerRight;
                }
            }
        }
        private void CalculateNormals(TerrainData.VertexMultitextured[] vertices, int[] indices) {
            for (int i = 0; i < vertices.Length; i++) {
                // Normals are accumulated with +=, so they must start from zero.
                vertices[i].Normal = new Vector3(0, 0, 0);
            }

            for (int i = 0; i < indices.Length / 3; i++) {
                int index1 = indices[i * 3];
                int index2 = indices[i * 3 + 1];
                int index3 = indices[i * 3 + 2];

                Vector3 side1 = vertices[index1].Position - vertices[index3].Position;
                Vector3 side2 = vertices[index1].Position - vertices[index2].Position;
                // The unnormalized cross product is proportional to the triangle's area, so larger
                // triangles weigh more in the vertex sum.
                Vector3 normal = Vector3.Cross(side1, side2);

                vertices[index1].Normal += normal;
                vertices[index2].Normal += normal;
                vertices[index3].Normal += normal;
            }

            // Normalizing after summing turns the weighted sum into a unit average direction.
            for (int i = 0; i < vertices.Length; i++)
                vertices[i].Normal.Normalize();
        }
        private void CopyToTerrainBuffers(TerrainData.VertexMultitextured[] vertices, int[] indices) {
            TerrainData.TerrainVertexBuffer.SetData(vertices);
            TerrainData.TerrainIndexBuffer.SetData(indices);
        }
        #endregion
    }
}
