/*
 * Stores a grid of terrain heights with a world spacing (terrainScale) between samples and answers
 * queries over it. The constructor or SetHeights sets the grid and derives the covered extent as
 * (samples - 1) times the scale. GetHeight bilinearly interpolates the four samples around an xz
 * position. Collide builds a box from one cell's heights and tests a ray against it, and CopySeam
 * copies an edge from a neighbouring map so the two maps share edge heights. The parameterless
 * constructor leaves heights null, so SetHeights must run before Width, Height or any query is
 * used.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Screen;
using Integrity.Utils;
using Integrity.GameMap;

namespace Integrity.Terrain
{
    public class TerrainHeightMap
    {
        #region Public Properties

        public int Width
        {
            get { return heights.GetLength(0); }
        }

        public int Height
        {
            get { return heights.GetLength(1); }
        }

        #endregion //Public Properties

        #region Private Properties

        /// <summary>
        /// This is the world distance between neighbouring samples; GetHeight also uses it,
        /// truncated to an int, as the cell size.
        /// </summary>
        private float terrainScale;

        /// <summary>
        /// Indexed as [x, z]: the first dimension runs along X and the second along Z.
        /// </summary>
        float[,] heights;

        /// <summary>
        /// Only X and Z are reset, and only the X and Z of a query position minus this value are
        /// used.
        /// </summary>
        private Vector3 heightmapPosition;

        /// <summary>
        /// The world extent along X, equal to (Width - 1) * terrainScale; for example, 129 samples
        /// at scale 4 give 512.
        /// </summary>
        private float heightmapWidth;

        private float heightmapHeight;

        /// <summary>
        /// Reused by every Collide call instead of allocating a new box each time.
        /// </summary>
        private BoundingBox boundingBoxTemp;

        #endregion //Private Properties

        #region Constructors

        public TerrainHeightMap()
        {
            this.boundingBoxTemp = new BoundingBox();
        }

        #endregion //Constructors

        #region Public Methods

        public void SetHeights(float[,] heights, float terrainScale)
        {
            if (heights == null)
            {
                throw new ArgumentNullException("heights");
            }

            this.terrainScale = terrainScale;
            this.heights = heights;
            this.heightmapWidth = (heights.GetLength(0) - 1) * terrainScale;
            this.heightmapHeight = (heights.GetLength(1) - 1) * terrainScale;
            this.heightmapPosition.X = 0;
            this.heightmapPosition.Z = 0;
        }

        public TerrainHeightMap(float[,] heights, float terrainScale)
        {
            if (heights == null)
            {
                throw new ArgumentNullException("heights");
            }

            this.terrainScale = terrainScale;
            this.heights = heights;
            this.heightmapWidth = (heights.GetLength(0) - 1) * terrainScale;
            this.heightmapHeight = (heights.GetLength(1) - 1) * terrainScale;
            this.heightmapPosition.X = 0;
            this.heightmapPosition.Z = 0;
        }

        public bool IsOnHeightmap(Vector3 position)
        {
            //the xz-position relative to the origin of the heightmap
            Vector3 positionOnHeightmap = position - heightmapPosition;
            // The bounds are strict, so points lying exactly on the map's edges count as off the
            // map.
            return (positionOnHeightmap.X > 0 && positionOnHeightmap.X < heightmapWidth &&
                    positionOnHeightmap.Z > 0 && positionOnHeightmap.Z < heightmapHeight);
        }

        /// <summary>
        /// A raw sample lookup with no clamping; x and y are grid indices, not world coordinates.
        /// </summary>
        public float GetHeight(int x, int y)
        {
            return heights[x, y];
        }

        /// <summary>
        /// This method calculates the height of the terrain at the set
        /// location.
        /// </summary>
        public float GetHeight(Vector3 position)
        {
            //the xz-position relative to the origin of the heightmap
            Vector3 positionOnHeightmap = position - heightmapPosition;

            // Cell indices come from integer division with the scale truncated to an int. A scale
            // below 1 makes the divisor 0, which throws DivideByZeroException.
            int left = (int)positionOnHeightmap.X / (int)terrainScale;
            int top = (int)positionOnHeightmap.Z / (int)terrainScale;

            // Clamped to the last cell, which is the world extent over the scale.
            if (left >= heightmapWidth / terrainScale)
            {
                // Example: a width of 512 at scale 4 gives 128 cells, so X 515 gives left 128.
                // That is clamped to 127, keeping left + 1 at 128, the last sample.
                left = (int)(heightmapWidth / terrainScale) - 1;
            }

            // Casting truncates toward zero, so -3 / 4 already gives 0 while -5 / 4 gives -1,
            // which is raised to 0 here.
            if (left < 0)
            {
                left = 0;
            }

            if (top >= heightmapHeight / terrainScale)
            {
                top = (int)(heightmapHeight / terrainScale) - 1;
            }

            if (top < 0)
            {
                top = 0;
            }

            // The offset within the cell as a fraction; for example, X 10 at scale 4 gives 2 / 4 =
            // 0.5. It is computed from the position, not from the clamped index.
            float xNormalized = (positionOnHeightmap.X % terrainScale) / terrainScale;

            float zNormalized = (positionOnHeightmap.Z % terrainScale) / terrainScale;

            //now the actual interpolation
            //this uses the MathHelper class
            float topHeight =
                MathHelper.Lerp(heights[left, top],
                                heights[left + 1, top],
                                xNormalized);
            float bottomHeight =
                MathHelper.Lerp(heights[left, top + 1],
                                heights[left + 1, top + 1],
                                xNormalized);

            // Interpolates along X on rows top and top + 1, then along Z between those two
            // results.
            return MathHelper.Lerp(topHeight, bottomHeight, zNormalized);
        }

        /// <summary>
        /// Builds an axis-aligned box from the cell's corners and the lowest to highest of its four
        /// corner heights. It returns the ray's distance to that box, or null if the ray misses.
        /// </summary>
        public float? Collide(Ray r, MapCell cell)
        {
            int left = cell.X;
            int right = cell.X + 1;
            int top = cell.Z;
            int bottom = cell.Z + 1;
            // Starting at the extremes lets the first sampled height set both min and max.
            float min = Single.MaxValue;
            float max = Single.MinValue;
            Vector3 v = Vector3.Zero;

            for (int x = left; x <= right; x++)
            {
                for (int z = top; z <= bottom; z++)
                {
                    // The cell's grid indices are used directly as world X and Z, both when
                    // sampling here and for the box corners below.
                    v.X = x;
                    v.Y = 0;
                    v.Z = z;

                    float y = GetHeight(v);

                    if (y < min)
                    {
                        min = y;
                    }

                    if (y > max)
                    {
                        max = y;
                    }
                }
            }

            v.X = left;
            v.Y = min;
            v.Z = top;

            boundingBoxTemp.Min = v;

            v.X = right;
            v.Y = max;
            v.Z = bottom;

            boundingBoxTemp.Max = v;

            return r.Intersects(boundingBoxTemp);
        }

        /// <summary>
        /// Overwrites one edge of this map with the opposite edge of thm. thm is indexed with this
        /// map's sizes, so it must be at least as large in both dimensions or the loop throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void CopySeam(SeamLocation location, TerrainHeightMap thm)
        {
            // These hold the last valid indices, not the counts.
            int height = this.Height - 1;
            int width = this.Width - 1;
            switch (location)
            {
                case SeamLocation.TOP:
                    // implementation assumes that any copying happens from 
                    // the bottom of another TerrainHeightMap
                    for (int i = 0; i < this.Width; i++)
                    {
                        this.heights[i, 0] = thm.heights[i, height];
                    }
                    break;
                case SeamLocation.BOTTOM:
                    // implementation assumes that any copying happens from
                    // the top of another TerrainHeightMap
                    for (int i = 0; i < this.Width; i++)
                    {
                        this.heights[i, height] = thm.heights[i, 0];
                    }
                    break;
                case SeamLocation.LEFT:
                    // implementation assumes that any copying happens from
                    // the right of another TerrainHeightMap
                    for (int j = 0; j < this.Height; j++)
                    {
                        this.heights[0, j] = thm.heights[width, j];
                    }
                    break;
                case SeamLocation.RIGHT:
                    // implementation assumes that any copying happens from
                    // the left of another TerrainHeightMap
                    for (int j = 0; j < this.Height; j++)
                    {
                        this.heights[width, j] = thm.heights[0, j];
                    }
                    break;
                // Any other SeamLocation value leaves the heights unchanged.
                default:
                    break;
            }
        }

        #endregion //Public Methods

    }
}
