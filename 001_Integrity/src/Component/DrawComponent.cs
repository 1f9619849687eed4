/*
 * Base for drawable components: it supplies the graphics device through the current game and a
 * draw order of 1000, with no-op drawing and visibility hooks that subclasses override.
 */
using Integrity.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Integrity.Component
{
    public abstract class DrawComponent : IntegrityComponent
    {
        protected GraphicsDevice GraphicsDevice
        {
            get
            {
                // Goes through Game, which IntegrityComponent reads from ScreenManager.Instance,
                // so it depends on that instance and its Game being set.
                return Game.GraphicsDevice;
            }
        }

        public int DrawOrder = 1000;

        protected DrawComponent() { }

        public virtual void Draw() { }

        public virtual void UpdateVisibility() { }

        public virtual void UpdateCheck() { }

        public virtual void SwapVisibilityList() { }

        public virtual bool IsVisible()
        {
            return true;
        }
    }
}
