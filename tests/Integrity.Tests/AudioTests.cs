/*
 * Runs the game through GameDriver and checks its audio service. A cue played once is created and
 * then stops, and a category volume set through the service is what the engine reports. Queuing
 * background music again replaces and disposes the first cue. Stopping a sound list early leaves
 * its later cues unplayed.
 */
using System.Collections.Generic;
using Integrity.Audio;
using Integrity.Work;
using Microsoft.Xna.Framework.Audio;
using Integrity.Screen;
using Xunit;

namespace Integrity.Tests
{
    public class AudioTests
    {
        [Fact]
        public void TheGamesAudioEnginePlaysAMenuCueAndSetsACategoryVolume()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                IAudioEngineService audio = ScreenManager.Instance.AudioEngineService;
                WorkEventAudioPlay menuMove = new WorkEventAudioPlay { SoundBankName = "Foundation", SoundName = "MenuMove", Pitch = 0.5f };
                audio.PlaySound(menuMove);
                // Cue stays null until the engine has handled the event, so the test waits for it
                // before reading IsStopped.
                GameDriver.Until(() => menuMove.Cue != null, 60);
                GameDriver.Until(() => menuMove.Cue.IsStopped, 60);   // a short silent wave

                audio.GetCategory("Effects").SetVolume(0.4f);
                // The precision argument compares to three decimal places, so a float read back
                // from the engine may differ slightly.
                Assert.Equal(0.4f, GameDriver.Volume("Effects"), 3);
            });
        }

        [Fact]
        public void NewBackgroundMusicStopsTheOld()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                WorkEventAudioPlayBackground music = new WorkEventAudioPlayBackground { SoundBankName = "Foundation", SoundName = "Motor_Loop" };
                music.AddToQueue();
                GameDriver.Until(() => ScreenManager.Instance.BackgroundMusic != null, 60);
                Cue first = ScreenManager.Instance.BackgroundMusic;
                // Queuing the same event a second time must give a new BackgroundMusic cue. The
                // saved first cue is then required to be disposed, not merely stopped.
                music.AddToQueue();
                GameDriver.Until(() => ScreenManager.Instance.BackgroundMusic != first, 60);
                Assert.True(first.IsDisposed);
            });
        }

        [Fact]
        public void AStoppedSoundListPlaysNoFurtherCues()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                IAudioEngineService audio = ScreenManager.Instance.AudioEngineService;
                WorkEventAudioPlayList list = new WorkEventAudioPlayList { AudioPlayEvents = new List<WorkEventAudioPlay>() };
                foreach (string cue in new[] { "MenuMove", "Select", "Back", "Dialog" })
                    list.AudioPlayEvents.Add(new WorkEventAudioPlay { SoundBankName = "Foundation", SoundName = cue, Pitch = 0 });
                // The four entries are meant to play one after another.
                audio.PlaySoundList(list);
                GameDriver.Until(() => list.AudioPlayEvents[0].Cue != null, 60);
                // The list is stopped as soon as its first cue exists, so the fourth entry has not
                // started yet.
                audio.StopSoundList(list);
                GameDriver.Until(() => list.StateEntity.State == WorkState.COMPLETE_STATE, 120);
                // After the list completes, 30 more frames give any cue still on its way time to
                // start before the last entry is checked for a null Cue.
                GameDriver.Frames(30);
                Assert.Null(list.AudioPlayEvents[3].Cue);
            });
        }
    }
}
