/*
 * Draws a line of text with a sprite font as a 2D component. The constructor sets separate string
 * descriptions for the work, update and draw stages. Initialize loads the font named in the work
 * description, so it must run before any bounds, visibility or draw call. Bounds and on-screen
 * checks are measured from the update description, while drawing reads the draw description.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Integrity.Component
{
    public class StringComponent : DrawComponent2D
    {
        SpriteFont font;

        public StringComponent()
            : base()
        {
            this.DescriptionContainer.WorkDescription = new StringDescription();
            this.DescriptionContainer.UpdateDescription = new StringDescription();
            this.DescriptionContainer.DrawDescription = new StringDescription();
        }

        public override void Initialize(IntegrityDescription d)
        {
            base.Initialize(d);
            StringDescription sd = (StringDescription)this.DescriptionContainer.WorkDescription;
            this.font = this.Game.Content.Load<SpriteFont>(sd.FontName);

        }

        /// <summary>
        /// The rectangle uses the update position truncated to whole pixels and the measured text
        /// size. For example, position (10.7, 5.2) with text measuring 40.5 by 14 gives X 10, Y 5,
        /// width 40 and height 14. Scale, rotation and origin are not applied.
        /// </summary>
        public override Rectangle BoundingRec()
        {
            Rectangle rec = Rectangle.Empty;
            StringDescription d = (StringDescription)this.DescriptionContainer.UpdateDescription;
            rec.X = (int)d.Position.X;
            rec.Y = (int)d.Position.Y;
            Vector2 size = this.font.MeasureString(d.Text);
            rec.Width = (int)size.X;
            rec.Height = (int)size.Y;

            return rec;
        }

        public override bool IsVisible()
        {
            if (base.IsVisible())
            {
                Rectangle rec = Rectangle.Empty;
                StringDescription sd = (StringDescription)this.DescriptionContainer.UpdateDescription;
                rec.X = (int)sd.Position.X;
                rec.Y = (int)sd.Position.Y;
                Vector2 size = this.font.MeasureString(sd.Text);
                rec.Width = (int)size.X;
                rec.Height = (int)size.Y;

                return this.screenService.IsOnScreen(rec);
            }
            else
            {
                return false;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            StringDescription sd = (StringDescription)this.DescriptionContainer.DrawDescription;
            spriteBatch.DrawString(this.font, sd.Text, sd.Position, sd.Color, sd.Rotation, sd.Origin, sd.Scale, SpriteEffects.None, 1.0f);
        }
    }
}
