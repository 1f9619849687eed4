/*
 * Declares the audio service. It looks up sound banks and categories by name, and starts or stops
 * sounds described by work events. Sounds can be placed in 3D or not, and played singly or as
 * lists.
 */
using Microsoft.Xna.Framework.Audio;
using Integrity.Camera;

namespace Integrity.Audio
{
    /// <summary>
    /// Plays and stops sounds, in 2D and 3D, singly or as lists.
    /// </summary>
    public interface IAudioEngineService
    {
        string EngineName { get; }

        SoundBank GetSoundBank(string name);

        void PlaySound3D(WorkEventAudioPlay3D workEvent);
        void StopSound3D(WorkEventAudioPlay3D workEvent);
        void PlaySound3DList(WorkEventAudioPlay3DList workEvent);
        void StopSound3DList(WorkEventAudioPlay3DList workEvent);

        void PlaySound(WorkEventAudioPlay workEvent);
        void StopSound(WorkEventAudioPlay workEvent);
        void PlaySoundList(WorkEventAudioPlayList workEvent);
        void StopSoundList(WorkEventAudioPlayList workEvent);

        /// <summary>
        /// Write-only, so callers push the camera state in and the service gives nothing back
        /// through this member.
        /// </summary>
        CameraComponentDescription CameraDescription { set; }

        AudioCategory GetCategory(string c);
    }
}
