/*
 * Draw description that also carries a SpriteBatch. Copy copies the base fields and then the batch
 * reference, so both descriptions share one SpriteBatch object.
 */
namespace Integrity.Component
{
    using Microsoft.Xna.Framework.Graphics;

    public class DrawBatch2DDescription : DrawComponentDescription
    {
        public SpriteBatch SpriteBatch;

        public DrawBatch2DDescription()
        {
        }

        public DrawBatch2DDescription(SpriteBatch sp)
        {
            SpriteBatch = sp;
        }

        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);
            // The cast throws if the argument is not this description type.
            DrawBatch2DDescription dbd = (DrawBatch2DDescription)id;
            SpriteBatch = dbd.SpriteBatch;
        }
    }
}
