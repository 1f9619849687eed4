/*
 * Defines the requests queued as work events to play a sound. The base event carries a sound name,
 * a sound bank name, a pitch and a cue slot. The positional subclass adds an emitter, a listener
 * and a map component description, and a factory builds instances of that positional kind.
 */
using Integrity.Work;
using Integrity.Utils;
using Integrity.Component;
using Microsoft.Xna.Framework;
using Integrity.GameMap;
using Microsoft.Xna.Framework.Audio;
using LibNoise.Xna;

namespace Integrity.Audio
{
    public class WorkEventAudioPlay
        : WorkEvent
    {
        public string SoundName;
        public string SoundBankName;
        public float Pitch;
        public Cue Cue;  

        public WorkEventAudioPlay()
            : base()
        {
        }
    }

    public class FactoryWorkEventAudioPlay3D
            : Factory<WorkEventAudioPlay3D>
    {
        override protected WorkEventAudioPlay3D Create()
        {
            return new WorkEventAudioPlay3D();
        }
    }

    public class WorkEventAudioPlay3D
        : WorkEventAudioPlay
    {
        public MapComponentDescription ComponentDescription;
        public AudioEmitter Emitter;
        public AudioListener Listener;

        public WorkEventAudioPlay3D()
            : base()
        {
            // Every positional event gets its own emitter and listener, so callers only fill in
            // their values.
            Emitter = new AudioEmitter();
            Listener = new AudioListener();
        }
    }
}
