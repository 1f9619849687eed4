/*
 * A standalone game that shows an exception's message and stack trace in white text on a black
 * screen. Pressing Back on the first gamepad disposes the ScreenManager singleton and exits.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Integrity.Component;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Integrity.Screen;

namespace Integrity.Debug 
{
    public class DebugGameCrash : Game 
    {
        private SpriteBatch spriteBatch;
        private SpriteFont font;
        private readonly Exception exception;

        public DebugGameCrash(Exception exception) 
        {
            this.exception = exception;
            // GraphicsDeviceManager registers itself with the game when constructed, so no
            // reference to it is kept.
            new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void LoadContent() 
        {
            font = Content.Load<SpriteFont>("Fonts/Font14");
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void Update(GameTime gameTime) 
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed) 
            {
            	// The screen manager is disposed before Exit.
            	ScreenManager.Instance.Dispose();
                this.Exit();
            }
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime) 
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();
            spriteBatch.DrawString(font, "**** CRASH LOG ****", new Vector2(100, 100), Color.White);
            spriteBatch.DrawString(font, "Press Back to Exit", new Vector2(100, 120), Color.White);
            spriteBatch.DrawString(font, string.Format("Exception: {0}", exception.Message), new Vector2(100, 140), Color.White);
			// A multi-line stack trace continues downward from y 160. A null trace formats as
			// empty text.
			spriteBatch.DrawString(font, string.Format("Stack Trace:\n{0}", exception.StackTrace), new Vector2(100, 160), Color.White);
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
