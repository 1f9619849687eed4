/*
 * A work event that swaps the background music when it executes. It stops the cue held by the
 * screen manager at once and disposes it. It then fetches a new cue by sound bank and sound name,
 * stores it back on the screen manager and plays it.
 */
using Integrity.Work;
using LibNoise.Xna;
using Microsoft.Xna.Framework.Audio;
using Integrity.Screen;

namespace Integrity.Audio
{
    public class WorkEventAudioPlayBackground : WorkEvent
    {
        public string SoundBankName;
        public string SoundName;

        public WorkEventAudioPlayBackground()
            : base()
        {
        }

        public override void Execute(Yield yield)
        {
            base.Execute(yield);

            // The music playing before the swap is stopped and let go, so only one track plays.
            Cue BGCue = ScreenManager.Instance.BackgroundMusic;
            if (BGCue != null)
            {
                BGCue.Stop(AudioStopOptions.Immediate);
                BGCue.Dispose();
            }
            IAudioEngineService audioSerivce = ScreenManager.Instance.AudioEngineService;
            // Both names must be set before Execute runs, because the bank and the cue are looked
            // up fresh on every execution.
            SoundBank soundBank = audioSerivce.GetSoundBank(SoundBankName);
            ScreenManager.Instance.BackgroundMusic = soundBank.GetCue(SoundName);
            ScreenManager.Instance.BackgroundMusic.Play();
        }
    }
}
