/*
 * Work event that turns a noise planar's result and data into a texture coloured by a gradient,
 * passing the work yield object through to GetTexture before finishing through the base Execute.
 */
using LibNoise.Xna;
using Integrity.Work;
using Microsoft.Xna.Framework.Graphics;


namespace Integrity.Noise
{
    public class WorkEventCreateTexture : WorkEvent
    {
        public Noise2D              Noise;
        public LibNoise.Xna.Gradient Gradient;
        public Texture2D            Texture;


        public override void Execute(LibNoise.Xna.Yield yield)
        {
            // Gradient goes by ref, so GetTexture can replace the field's value.
            Texture = Noise.GetTexture(Noise.Result, Noise.Data, ref Gradient, yield);
            base.Execute(yield);
        }
    }
}
