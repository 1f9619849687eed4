// Replacement for the LibNoise.Xna library (not served by any registry): a width x height grid of
// samples of a noise module over a rectangle of noise space, and what the game makes from it
// (terrain heights, a colour texture, a normal map).
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LibNoise.Xna
{
    public class Noise2D
    {
        readonly ModuleBase generator;
        float[,] data;

        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>The samples, [x, y], about -1..1.</summary>
        public float[,] Data { get { return data; } }

        /// <summary>A texture of the noise (null when made without a device).</summary>
        public Texture2D Result { get; private set; }

        public Noise2D(int width, int height, ModuleBase generator, GraphicsDevice device)
        {
            Width = width;
            Height = height;
            this.generator = generator;
            data = new float[width, height];
            if (device != null) Result = new Texture2D(device, width, height);
        }

        /// <summary>
        /// Samples x from left in steps of (right - left) / Width, and y from top likewise, so a
        /// rectangle that starts where another's last sample lies shares that edge. Seamless
        /// blends each sample with the ones a rectangle away so the grid tiles.
        /// </summary>
        public void GeneratePlanar(double left, double right, double top, double bottom, bool seamless, Yield yield)
        {
            double dx = (right - left) / Width, dy = (bottom - top) / Height;
            for (int x = 0; x < Width; x++)
            {
                if (yield != null) yield();
                for (int y = 0; y < Height; y++)
                {
                    double px = left + x * dx, py = top + y * dy;
                    double v = generator.GetValue(px, 0, py);
                    if (seamless)
                    {
                        double bx = (double)x / Width, by = (double)y / Height;
                        double w = right - left, h = bottom - top;
                        double v1 = generator.GetValue(px - w, 0, py);
                        double v2 = generator.GetValue(px, 0, py - h);
                        double v3 = generator.GetValue(px - w, 0, py - h);
                        v = MathHelper.Lerp((float)MathHelper.Lerp((float)v, (float)v1, (float)bx), (float)MathHelper.Lerp((float)v2, (float)v3, (float)bx), (float)by);
                    }
                    data[x, y] = (float)v;
                }
            }
        }

        /// <summary>
        /// Heights from the samples: -1..1 maps to 0..bumpiness. Fills heights when it has the
        /// grid's size, else a new array.
        /// </summary>
        public float[,] GetHeightData(float[,] heights, float bumpiness, Yield yield)
        {
            if (heights == null || heights.GetLength(0) != Width || heights.GetLength(1) != Height)
                heights = new float[Width, Height];
            for (int x = 0; x < Width; x++)
            {
                if (yield != null) yield();
                for (int y = 0; y < Height; y++)
                    heights[x, y] = (data[x, y] + 1) * 0.5f * bumpiness;
            }
            return heights;
        }

        /// <summary>Colours the samples through the gradient into texture.</summary>
        public Texture2D GetTexture(Texture2D texture, float[,] samples, ref Gradient gradient, Yield yield)
        {
            Color[] colors = new Color[Width * Height];
            for (int y = 0; y < Height; y++)
            {
                if (yield != null) yield();
                for (int x = 0; x < Width; x++)
                    colors[x + y * Width] = gradient[samples[x, y]];
            }
            texture.SetData(colors);
            return texture;
        }

        /// <summary>A normal map of the samples, as heights scaled by scale.</summary>
        public Texture2D GetNormalMap(GraphicsDevice device, float scale, Yield yield)
        {
            Color[] colors = new Color[Width * Height];
            for (int y = 0; y < Height; y++)
            {
                if (yield != null) yield();
                for (int x = 0; x < Width; x++)
                {
                    float dx = (data[Math.Min(x + 1, Width - 1), y] - data[Math.Max(x - 1, 0), y]) * scale;
                    float dy = (data[x, Math.Min(y + 1, Height - 1)] - data[x, Math.Max(y - 1, 0)]) * scale;
                    Vector3 n = Vector3.Normalize(new Vector3(-dx, -dy, 1));
                    colors[x + y * Width] = new Color((n + Vector3.One) * 0.5f);
                }
            }
            Texture2D texture = new Texture2D(device, Width, Height);
            texture.SetData(colors);
            return texture;
        }
    }
}
