using Integrity.Audio;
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
                GameDriver.Until(() => menuMove.Cue != null, 60);
                GameDriver.Until(() => menuMove.Cue.IsStopped, 60);   // a short silent wave

                audio.GetCategory("Effects").SetVolume(0.4f);
                Assert.Equal(0.4f, GameDriver.Volume("Effects"), 3);
            });
        }
    }
}
