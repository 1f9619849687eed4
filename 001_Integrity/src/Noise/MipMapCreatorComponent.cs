/*
 * Copies its description's texture once into a render target that has mipmaps. Initialize sizes
 * the target to the texture and creates a SpriteBatch shared by all instances; the first Draw
 * after that binds the target, clears it to black, draws the texture at the origin and sets
 * IsReady, so later draws skip the copy. Initialize must run before Draw, and the result is read
 * from RenderTarget.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Component;

namespace Integrity.Noise {
    public class MipMapCreatorComponent : DrawComponent3D {
        public bool IsReady;
        public RenderTarget2D RenderTarget;
        private static SpriteBatch spriteBatch;
        public MipMapCreatorComponentDescription description {
            get {
                return (MipMapCreatorComponentDescription)DescriptionContainer.DrawDescription;
            }
        }
        public MipMapCreatorComponent()
            : base() {
            DescriptionContainer.WorkDescription = new MipMapCreatorComponentDescription();
            DescriptionContainer.UpdateDescription = new MipMapCreatorComponentDescription();
            DescriptionContainer.DrawDescription = new MipMapCreatorComponentDescription();
            DrawOrder = 1;
        }
        
        public override void Initialize(IntegrityDescription d) {
            base.Initialize(d);
            // Create a render target to draw to
            RenderTarget = new RenderTarget2D(Game.GraphicsDevice,
            description.Texture.Width,
            description.Texture.Height, true,
            SurfaceFormat.Color,
            DepthFormat.None);

            // Create a spritebatch to draw the texture with
            if (spriteBatch == null) {
                // The batch is static, so only the first component initialized creates it.
                spriteBatch = new SpriteBatch(Game.GraphicsDevice);
            }
        }

        public override bool IsVisible() {
            return true;
        }
        public override void Draw(string technique) {
            base.Draw(technique);

            // IsReady is public; setting it back to false makes the next Draw copy again.
            if (!IsReady) {
                // Set the render target and clear the buffer
                Game.GraphicsDevice.SetRenderTarget(RenderTarget);
                Game.GraphicsDevice.Clear(Color.Black);

                // Use the spritebatch to draw the texture into the render target.
                spriteBatch.Begin();
                spriteBatch.Draw(description.Texture, Vector2.Zero, Color.White);
                spriteBatch.End();

                IsReady = true;
            }

        }
    }
}
