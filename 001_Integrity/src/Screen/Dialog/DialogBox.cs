/*
 * A dialog screen that draws the screen beneath it before its own content, plays a popup sound
 * once, and word-wraps messages to a fixed pixel width. The previous screen is held in the
 * description and is disposed together with the dialog. Initialize loads the Fonts/Font14 sprite
 * font, so it must run before FormatMessage, which measures text with that font.
 */
using System;
using Integrity.AI;
using Integrity.Audio;
using Integrity.Input;
using Integrity.Utils;
using LibNoise.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Screen;

namespace Integrity.Screen.Dialog
{
    public class DialogBox
        : GameScreen
    {
        protected SpriteFont font;
        private DialogBoxDescription dialogBoxDescription
        {
            get { return (DialogBoxDescription)Description; }
        }
        /// <summary>
        /// The first Draw call only plays the popup sound and draws nothing; from the second call
        /// on, the previous screen and then this dialog are drawn.
        /// </summary>
        private bool firstDraw = true;

        public DialogBox()
            : base()
        {
            Description = new DialogBoxDescription();
        }

        public override void Dispose()
        {
            base.Dispose();
            // The dialog disposes the screen it was shown over, so that screen belongs to the
            // dialog once assigned.
            dialogBoxDescription.PrevScreen.Dispose();
            dialogBoxDescription.PrevScreen = null;
        }

        public override void Draw()
        {
            if (!firstDraw)
            {
                dialogBoxDescription.PrevScreen.Draw();
                // Resetting the render target to null makes the dialog's own drawing go to the
                // back buffer, whatever target the previous screen's Draw left bound.
                Game.GraphicsDevice.SetRenderTarget(null);
                base.Draw();
            }
            if (firstDraw)
            {
                PlayPopupSound();
            }
            firstDraw = false;
        }

        protected virtual void PlayPopupSound()
        {
            if (dialogBoxDescription.PlayPopupSound)
            {
                WorkEventAudioPlayAndForget wea = new WorkEventAudioPlayAndForget();
                wea.SoundBankName = ScreenManager.Instance.FoundationSoundBankName;
                wea.SoundName = "Dialog";
                wea.AddToQueue();
            }
        }

        public override void Initialize(GameScreenDescription gsd)
        {
            base.Initialize(gsd);
            font = Game.Content.Load<SpriteFont>("Fonts/Font14");
        }

        /// <summary>
        /// Splits the msg into lines based on a pixel width
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        protected virtual string FormatMessage(string msg)
        {
            // Wrap width in pixels as measured by the font; a message narrower than this is
            // returned unchanged.
            int maxTextLength = 425;
            string formattedMsg = "";
            if (font.MeasureString(msg).X > maxTextLength)
            {
                string[] words = msg.Split(' ');
                int word = 0;
                string currentWord = words[word];
                Vector2 length = font.MeasureString(currentWord);
                // Example: for "aa bb cc" where "aa bb" fits but "aa bb cc" exceeds 425, the inner
                // loop adds "aa " and "bb ", stops on the wider measure, and emits "aa bb\n"; the
                // next pass adds "cc ", giving "aa bb\ncc " with the last line untrimmed.
                while (word < words.Length)
                {
                    string lastStr = "";
                    // Width is measured on the line built so far with the next word added.
                    while (length.X < maxTextLength && word < words.Length)
                    {
                        lastStr += currentWord;
                        lastStr += " ";
                        word++;
                        if (word < words.Length)
                        {
                            currentWord = words[word];
                            length = font.MeasureString(lastStr + currentWord);
                        }
                    }
                    if (word < words.Length)
                    {
                        lastStr = lastStr.Trim();
                        lastStr += "\n";
                        // Resetting length to zero makes the next line take at least one word, so
                        // a single word wider than the limit gets its own line and the loop always
                        // advances.
                        length = Vector2.Zero;
                    }
                    formattedMsg += lastStr;
                }
            }
            else
            {
                formattedMsg = msg;
            }
            return formattedMsg;
        }
    }
}
