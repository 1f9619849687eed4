/*
 * The stream holds a float scale, then an int width and an int height, then width * height floats.
 * Each read builds a new map through the constructor and ignores existingInstance.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Integrity.Terrain
{
    /// <summary>
    /// Reads a TerrainHeightMap (scale, dimensions and height values) from compiled content.
    /// </summary>
    public class TerrainHeightMapReader : ContentTypeReader<TerrainHeightMap>
    {
        protected override TerrainHeightMap Read(ContentReader input, TerrainHeightMap existingInstance)
        {
            float terrainScale = input.ReadSingle();
            int width = input.ReadInt32();
            int height = input.ReadInt32();

            float[,] heights = new float[width, height];

            // y is the inner loop, so the stream lists one x column at a time: for width 2 and
            // height 3, the order is [0,0], [0,1], [0,2], [1,0] and so on.
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    heights[x, y] = input.ReadSingle();
                }
            }

            return new TerrainHeightMap(heights, terrainScale);
        }
    }
}
