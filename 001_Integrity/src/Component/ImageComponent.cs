/*
 * Draws one 2D texture from an ImageDescription, optionally through a custom effect. The
 * constructor gives the container three ImageDescriptions, and each phase reads its own buffered
 * copy. Initialize resolves the texture and effect assets from the work copy. Bounds and
 * visibility read the update copy, and Draw reads the draw copy.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Integrity.Screen;
using System.Xml.Serialization;
using Integrity.AI;

namespace Integrity.Component
{
    public class ImageComponent : DrawComponent2D
    {
        Texture2D image;
        Effect effect;
        Texture2D effectTexture1;

        public ImageComponent()
        {
            DescriptionContainer.WorkDescription = new ImageDescription();
            DescriptionContainer.UpdateDescription = new ImageDescription();
            DescriptionContainer.DrawDescription = new ImageDescription();
        }

        public override void Initialize(IntegrityDescription d)
        {
            base.Initialize(d);

            ImageDescription id = (ImageDescription)DescriptionContainer.WorkDescription;
            image = id.Texture;
            // A Texture already on the description wins; ImageName is loaded through the content
            // manager only when it is null.
            if (image == null)
            {
                image = Game.Content.Load<Texture2D>(id.ImageName);
            }
            // The effect and its extra texture load only when EffectName is set, so a description
            // that turns on UseEffect needs EffectName by Initialize time.
            if (id.EffectName != null)
            {
                effect = Game.Content.Load<Effect>(id.EffectName);
                effectTexture1 = Game.Content.Load<Texture2D>(id.EffectTextureName1);
            }
        }

        public override Rectangle BoundingRec()
        {
            Rectangle r = Rectangle.Empty;
            ImageDescription id = (ImageDescription)DescriptionContainer.UpdateDescription;
            r.X = (int)id.Position.X;
            r.Y = (int)id.Position.Y;
            // Size is texture size times scale, truncated by the int cast: a 100-pixel-wide image
            // at scale 0.555 gives 55.5, stored as 55.
            r.Width = (int)(image.Width * id.Scale.X);
            r.Height = (int)(image.Height * id.Scale.Y);
            return r;
        }

        public override bool IsVisible()
        {
            if (base.IsVisible())
            {
                Rectangle r = Rectangle.Empty;
                ImageDescription id = (ImageDescription)DescriptionContainer.UpdateDescription;
                r.X = (int)id.Position.X;
                r.Y = (int)id.Position.Y;
                // Visibility tests the unscaled texture size placed at the update position.
                r.Width = image.Width;
                r.Height = image.Height;
                return screenService.IsOnScreen(r);
            }
            return false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            ImageDescription id = (ImageDescription)DescriptionContainer.DrawDescription;
            if (id.UseEffect)
            {
                // Ends the caller's batch and restarts it in Immediate mode, so the effect pass
                // applied below is active when this one sprite is drawn; the caller must already
                // have begun the batch.
                spriteBatch.End();
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                // Texture slot 1 carries the effect's second texture, while SpriteBatch puts the
                // sprite's own image in slot 0.
                Game.GraphicsDevice.Textures[1] = effectTexture1;
                effect.Parameters["ParameterV2_1"].SetValue(id.EffectParameterV2_1);
                effect.Parameters["Color"].SetValue(id.Color.ToVector4());
                effect.CurrentTechnique.Passes[0].Apply();
                spriteBatch.Draw(image, id.Position, null, id.Color, id.Rotation, id.Origin, id.Scale, SpriteEffects.None, 1.0f);
                spriteBatch.End();
                // Reopens the batch with default Begin settings so the caller's later draws and
                // its own End still find an open batch.
                spriteBatch.Begin();
            }
            else
            {
                spriteBatch.Draw(image, id.Position, null, id.Color, id.Rotation, id.Origin, id.Scale, SpriteEffects.None, 1.0f);
            }
        }
    }
}
