using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Integrity.Component
{
    /// <summary>
    /// Sprite lit by a light that moves over time, using a normal map and a custom effect.
    /// </summary>
    public class ImageNormalComponent : DrawComponent2D
    {
        public ImageNormalComponent() : base()
        {
            DescriptionContainer.WorkDescription = new ImageNormalComponentDescription();
            DescriptionContainer.UpdateDescription = new ImageNormalComponentDescription();
            DescriptionContainer.DrawDescription = new ImageNormalComponentDescription();
        }

        #region Fields

        Texture2D image;
        Texture2D normalMap;
        Effect effect;

        #endregion

        #region Initialization

        /// <summary>
        /// Textures and effect come from the work description, so set ImageName and NormalMapName
        /// before calling this.
        /// </summary>
        public override void Initialize(IntegrityDescription d)
        {
            base.Initialize(d);
            ImageNormalComponentDescription dcd =
                (ImageNormalComponentDescription)
                    DescriptionContainer.WorkDescription;

            this.image = Game.Content.Load<Texture2D>(dcd.ImageName);
            this.normalMap = Game.Content.Load<Texture2D>(dcd.NormalMapName);
            this.effect = Game.Content.Load<Effect>("Effects/normalmap");
        }

        #endregion

        #region Region

        /// <summary>
        /// Size is the texture size times Scale, truncated to whole pixels; a 64x32 image at scale
        /// 1.5 gives 96x48.
        /// </summary>
        public override Rectangle BoundingRec()
        {
            Rectangle rtn = Rectangle.Empty;
            ImageNormalComponentDescription d =
                (ImageNormalComponentDescription)
                    DescriptionContainer.UpdateDescription;
            rtn.X = (int)d.Position.X;
            rtn.Y = (int)d.Position.Y;
            rtn.Width = (int)(image.Width * d.Scale.X);
            rtn.Height = (int)(image.Height * d.Scale.Y);
            return rtn;
        }

        #endregion

        #region Draw

        /// <summary>
        /// Restarts the shared SpriteBatch with the normal-map effect and then begins it again, so
        /// the parent's End call still pairs with a Begin.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            // Animate the light direction (in X and Y).
            Vector2 light2D = MoveInCircle(
                Integrity.Screen.ScreenManager.Instance.UpdateTime, 0.35f);

            // In spite of the name, LightDirection contains the vector FROM
            // the point being lit TOWARD the light source. Normally, this
            // is called the negative light direction.

            // Move the light up off the screen (in Z). Varying the Z
            // element of our direction vector lets us control the apparent
            // size of the light highlights.
            double seconds = Integrity.Screen.ScreenManager.Instance.UpdateTime.TotalGameTime.TotalSeconds;
            // move swings between 0.2 and 0.4 over about 11.4 seconds, the cycle of cos(0.55t).
            float move = 0.3f + (float)Math.Cos(seconds * 0.55) * 0.1f;
            light2D *= move;
            // A smaller XY offset gives a larger Z; with move at 0.3 the vector is (0.3cos,
            // 0.3sin, 0.7) before it is normalized.
            Vector3 light = new Vector3(light2D.X, light2D.Y, 1.0f - move);

            // Normalize it into a unit-length vector.
            light.Normalize();

            // Set the LightDirection parameter on our custom shader.
            effect.Parameters["LightDirection"].SetValue(light);

            // Set the texture on our second texture sampler.
            Game.GraphicsDevice.Textures[1] = normalMap;

            // Enable the normal map shader.
            spriteBatch.End();
            // The effect needs its own batch, because the shared batch began with no effect.
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, effect);

            // Draw our regular texture where BoundingRec places it. The spritebatch will
            // automatically apply the shader, combining these pixel colors
            // with whatever is currently in the normal map texture sampler.
            ImageNormalComponentDescription d = (ImageNormalComponentDescription)DescriptionContainer.DrawDescription;
            spriteBatch.Draw(image, d.Position, null, Color.White, 0, Vector2.Zero, d.Scale, SpriteEffects.None, 0);

            // Ending here flushes the effect draw while the normal map is still bound to texture
            // slot 1.
            spriteBatch.End();
            // Begins again with the parent's plain settings for the children drawn after this one.
            spriteBatch.Begin();
        }

        /// <summary>
        /// Point on the unit circle at angle seconds × speed; at speed 0.35 one turn takes about 18
        /// seconds.
        /// </summary>
        static Vector2 MoveInCircle(GameTime gameTime, float speed)
        {
            double time = gameTime.TotalGameTime.TotalSeconds * speed;

            float x = (float)Math.Cos(time);
            float y = (float)Math.Sin(time);

            return new Vector2(x, y);
        }

        #endregion
    }
}
