using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Screen;
using Integrity.Work;

namespace Integrity.Component
{
    /// <summary>
    /// Draw component class for 2D draw objects
    /// </summary>
    public abstract class DrawComponent2D : IntegrityComponent
    {
        /// <summary>
        /// Draw order
        /// </summary>
        public int DrawOrder = 1000;

        /// <summary>
        /// Screen this component exists in
        /// </summary>
        protected IScreenService screenService;

        protected DrawComponent2D() : base()
        {
            // Three separate instances are created, so the work, update and draw descriptions
            // never share state with each other.
            DescriptionContainer.WorkDescription = new DrawComponent2DDescription();
            DescriptionContainer.UpdateDescription = new DrawComponent2DDescription();
            DescriptionContainer.DrawDescription = new DrawComponent2DDescription();
        }

        public override void Initialize(IntegrityDescription d)
        {
            base.Initialize(d);
        }

        /// <summary>
        /// When screen is added, set the screen this component is in
        /// </summary>
        /// <param name="ss">Screen that owns this component</param>
        public override void AddedToScreen(IScreenService ss)
        {
            base.AddedToScreen(ss);
            // screenService stays null until the component is added to a screen, so subclasses
            // must not use it before then.
            screenService = ss;
        }
        
        /// <summary>
        /// Draw this object
        /// </summary>
        /// <param name="spriteBatch">Original sprite batch</param>
        public virtual void Draw(SpriteBatch spriteBatch)
        {
        }

        /// <summary>
        /// Boolean whether the object is visible to the camera's view frustrum
        /// at all
        /// </summary>
        public virtual bool IsVisible()
        {
            // Defaults to always visible; subclasses override this to cull.
            return true;
        }

        /// <summary>
        /// Return bounding rectangle
        /// </summary>
        public abstract Rectangle BoundingRec();
    
    }
}
