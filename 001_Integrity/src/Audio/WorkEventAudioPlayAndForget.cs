/*
 * A work event that, when executed, gets a sound bank by name from the screen manager's audio
 * engine service and starts the named cue on it. It then hands off to the base event handling.
 */
using LibNoise.Xna;
using Integrity.Work;
using Integrity.Screen;
using Integrity.Audio;
using Microsoft.Xna.Framework.Audio;

namespace Integrity.Audio
{
    public class WorkEventAudioPlayAndForget : WorkEvent
    {
        #region Public Properties

        public string SoundBankName;

        public string SoundName;



        #endregion //Public Properties

        #region Constructors

        public WorkEventAudioPlayAndForget()
        {
        }

        #endregion //Constructors

        public override void Execute(Yield yield)
        {
            IAudioEngineService ms = ScreenManager.Instance.AudioEngineService;
            SoundBank sb = ms.GetSoundBank(SoundBankName);
            // PlayCue returns nothing, so the started sound is not held here and cannot be stopped
            // or tracked afterwards.
            sb.PlayCue(SoundName);

            base.Execute(yield);
        }
    }
}
