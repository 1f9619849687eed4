using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace PerformanceMeasuring.GameDebugTools
{
    // Class which plugs into the framework as a service or component
    public class DebugManager : Microsoft.Xna.Framework.DrawableGameComponent
    {
        public SpriteBatch SpriteBatch { get; private set; }
        public Texture2D WhiteTexture { get; private set; }
        public SpriteFont DebugFont { get; private set; }

        string debugFont;

        public DebugManager(Game game, string debugFont)
            : base(game)
        {
            // Register DebugManager to services so other components can retrieve references
            base.Game.Services.AddService(typeof(DebugManager), this);
            this.debugFont = debugFont;

            // Don't bother updating this DrawableGameComponent
            this.Enabled = false;
            // Nor drawing it
            this.Visible = false;
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            DebugFont = Game.Content.Load<SpriteFont>(debugFont);
            // A 1x1 white texture lets debug code draw filled rectangles of any colour by tinting
            // and scaling it.
            WhiteTexture = new Texture2D(GraphicsDevice, 1, 1);
            WhiteTexture.SetData<Color>(new Color[] { Color.White });
            base.LoadContent();
        }
    }
}
