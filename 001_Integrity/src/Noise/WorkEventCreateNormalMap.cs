using Integrity.GameMap;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LibNoise.Xna;
using Integrity.Work;

namespace Integrity.Noise
{
    /// <summary>
    /// Thread to create a normal map based on a noise
    /// descriptions
    /// </summary>
    public class WorkEventCreateNormalMap : WorkEvent
    {
        /// <summary>
        /// The Noise2D for which to create a normal map
        /// </summary>
        public Noise2D Noise;

        /// <summary>
        /// For the given noise, the scale factor to
        /// apply to the noise
        /// </summary>
        public float Scale;

        public GraphicsDevice GraphicsDevice;

        /// <summary>
        /// Output normal map
        /// </summary>
        public Texture2D Texture;

        /// <summary>
        /// Produces the normal map from Noise at the given Scale, handing yield through so
        /// generation can be spread across calls; the base Execute runs only after Texture is set.
        /// </summary>
        public override void Execute(Yield yield)
        {
            Texture = Noise.GetNormalMap(GraphicsDevice, Scale, yield);
            base.Execute(yield);
        }
    }
}
