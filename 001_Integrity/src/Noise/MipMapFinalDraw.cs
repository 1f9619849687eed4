/*
 * Draw component with draw order 20 that, after the base draw, sets the render target to null,
 * which sends later drawing to the back buffer.
 */
namespace Integrity.Noise
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Integrity.Component;

    public class MipMapFinalDraw : DrawComponent3D
    {        
        public MipMapFinalDraw()
        {
            DrawOrder = 20;            
        }

        public override void Draw(string technique)
        {
            base.Draw(technique);
            Game.GraphicsDevice.SetRenderTarget(null);
        }
    }
}
