/*
 * Draws a solid single-color rectangle. Initialize fills a texture of the described size with
 * white, and Draw tints it with the description's Color, optionally through a shader. Each of the
 * three description slots gets its own MonotoneImageDescription: Initialize reads the work slot,
 * BoundingRec and IsVisible read the update slot, and Draw reads the draw slot. Initialize must
 * run before the other members, because they use the texture it creates.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Integrity.Screen;

namespace Integrity.Component
{
    public class MonotoneImageComponent : DrawComponent2D
    {
        Texture2D image;
        Effect effect;
        Texture2D effectTexture1;
        public MonotoneImageComponent() 
        {
            this.DescriptionContainer.WorkDescription = new MonotoneImageDescription();
            this.DescriptionContainer.UpdateDescription = new MonotoneImageDescription();
            this.DescriptionContainer.DrawDescription = new MonotoneImageDescription();
        }
        /// <summary>
        /// The finalizer disposes the texture, which may not be on the thread that owns the
        /// graphics device, if Dispose has not.
        /// </summary>
        ~MonotoneImageComponent() 
        {
            if (image != null)
            {
                image.Dispose();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (image != null)
            {
                image.Dispose();
            }
        }

        public override void Initialize(IntegrityDescription d)
        {
            base.Initialize(d);
            MonotoneImageDescription id = (MonotoneImageDescription)DescriptionContainer.WorkDescription;

            // One white entry per texel, so Width 4 and Height 2 give eight entries; white lets
            // the Color passed to SpriteBatch.Draw tint the texture to any color.
            Color[] color = new Color[id.Width * id.Height];
            for(int i = 0; i < color.Length; i++)
            {
                color[i] = Color.White;

            }
            //create texture
            image = new Texture2D(Game.GraphicsDevice, id.Width, id.Height);
            image.SetData<Color>(color);
            // The effect and its extra texture are loaded only here, so drawing with UseEffect
            // depends on EffectName having been set when Initialize ran.
            if (id.EffectName != null)
            {
                effect = Game.Content.Load<Effect>(id.EffectName);
                effectTexture1 = Game.Content.Load<Texture2D>(id.EffectTextureName1);
            }

        }

        /// <summary>
        /// Uses Position as the top-left corner and leaves Origin out, unlike IsVisible.
        /// </summary>
        public override Rectangle BoundingRec()
        {
            Rectangle rv = Rectangle.Empty;
            ImageDescription id = (ImageDescription)DescriptionContainer.UpdateDescription;
            rv.X = (int)id.Position.X;
            rv.Y = (int)id.Position.Y;
            rv.Width = (int)(image.Width * id.Scale.X);
            rv.Height = (int)(image.Height * id.Scale.Y);
            return rv;
        }
        public override bool IsVisible()
        {
            //default visible
            if (base.IsVisible())
            {
                // For example, Position (100, 50), Origin (8, 8), Scale (2, 2) and a 16 by 16
                // texture give a rectangle at (84, 34) of size 32 by 32.
                Rectangle rv = Rectangle.Empty;
                MonotoneImageDescription id = 
                    (MonotoneImageDescription)DescriptionContainer.UpdateDescription;
                // The area drawn: the origin, scaled, sits at Position.
                rv.X = (int)(id.Position.X - id.Origin.X * id.Scale.X);
                rv.Y = (int)(id.Position.Y - id.Origin.Y * id.Scale.Y);
                rv.Width = (int)(image.Width * id.Scale.X);
                rv.Height = (int)(image.Height * id.Scale.Y);
                return screenService.IsOnScreen(rv);
            }
            return false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            MonotoneImageDescription id = (MonotoneImageDescription)DescriptionContainer.DrawDescription;
            if (id.UseEffect)
            {
                // The running batch is ended and restarted in Immediate mode so that the pass
                // applied below is still in effect when this sprite is drawn. Afterwards, Begin
                // with no arguments reopens a batch with default settings for the draws that
                // follow.
                spriteBatch.End();
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                // Sampler slot 1 carries the effect's second texture; slot 0 gets the sprite's own
                // texture from SpriteBatch.
                this.Game.GraphicsDevice.Textures[1] = effectTexture1;
                effect.Parameters["ParameterV2_1"].SetValue(id.EffectParameterV2_1);
                
                effect.Parameters["Color"].SetValue(id.Color.ToVector4());
                

                effect.CurrentTechnique.Passes[0].Apply();
                spriteBatch.Draw(image, id.Position, null, id.Color, id.Rotation, id.Origin, id.Scale,
                                SpriteEffects.None, 1);
                spriteBatch.End();
                spriteBatch.Begin();

            }
            else
            {
                spriteBatch.Draw(image, id.Position, null, id.Color, id.Rotation, id.Origin, id.Scale,
                    SpriteEffects.None, 1);
            }
        }
       

    }

}
