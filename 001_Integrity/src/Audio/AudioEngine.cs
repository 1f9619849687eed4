/*
 * Wraps the XNA XACT audio engine as a behavior that plays and stops sounds through a repeating
 * update work event. Callers queue requests with the Play and Stop methods, which only add to the
 * lists whose names end in 1. Each of those lists has a twin ending in 2, which the update event
 * holds. When an update completes, AudioEngineUpdateComplete swaps each pair, clears the processed
 * list for reuse and queues the update again, so requests gathered during one cycle are handed
 * over for the next. Initialize must run first, since it creates the engine and banks and starts
 * the cycle.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Integrity.Screen;
using Integrity.Work;
using Integrity.Collision;
using Integrity.AI;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Camera;
using Integrity.Utils;


namespace Integrity.Audio
{
    /// <summary>
    /// Settings for AudioEngine: AudioEngineName is passed to the XNA engine constructor as its
    /// settings file, WaveBanks lists wave bank files, and SoundBankMapping maps a lookup name
    /// (key) to a sound bank file (value).
    /// </summary>
    public class AudioEngineDescription : BehaviorDescription
    {
        /// <summary>
        /// Caps how many play requests of each kind are accepted per update cycle; with the default
        /// 5, a sixth PlaySound call in the same cycle is dropped.
        /// </summary>
        public int MaxParallelSounds = 5;
        public string AudioEngineName;
        public Dictionary<string, string> SoundBankMapping;
        public List<string> WaveBanks;
        
        public AudioEngineDescription()
        {
        }

        /// <summary>
        /// Copies by reference: the WaveBanks list and SoundBankMapping dictionary are shared with
        /// the source, so changing them through one description changes the other. The cast throws
        /// if bd is not an AudioEngineDescription.
        /// </summary>
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);

            AudioEngineDescription ed = (AudioEngineDescription)bd;
            AudioEngineName = ed.AudioEngineName;
            WaveBanks = ed.WaveBanks;
            SoundBankMapping = ed.SoundBankMapping;
            MaxParallelSounds = ed.MaxParallelSounds;
        }
    }

    /// <summary>
    /// Holds a list of audio play events, an index into it and whether it was asked to stop.
    /// </summary>
    public class WorkEventAudioPlayList : WorkEvent
    {
        public  int Index;
        public bool IsStopped;
        public List<WorkEventAudioPlay>  AudioPlayEvents;

        public WorkEventAudioPlayList()
            : base()
        {
        }
    }
}

namespace Integrity.Audio
{
    public class AudioEngine : Behavior, IAudioEngineService
    {
        AudioEngineDescription description
        {
            get { return (AudioEngineDescription)this.Description; }
        }

        Microsoft.Xna.Framework.Audio.AudioEngine engine;
        /// <summary>
        /// Keyed by the SoundBankMapping keys, not by file names.
        /// </summary>
        Dictionary<string, SoundBank> soundBanks;
        List<WaveBank> waveBanks = new List<WaveBank>();

        StateChange audioEngineUpdateComplete;
        WorkEventAudioEngineUpdate audioEngineUpdate;

        /// <summary>
        /// The lists ending in 1 collect requests from the Play and Stop methods during a cycle;
        /// those ending in 2 are the ones currently handed to audioEngineUpdate.
        /// AudioEngineUpdateComplete swaps the roles after each update.
        /// </summary>
        List<WorkEventAudioPlay3D> newSound3DList1;
        List<WorkEventAudioPlay3D> newSound3DList2;
        List<WorkEventAudioPlay3D> stopSound3DList1;
        List<WorkEventAudioPlay3D> stopSound3DList2;

        List<WorkEventAudioPlay3DList> newSoundPlay3DList1;
        List<WorkEventAudioPlay3DList> newSoundPlay3DList2;
        List<WorkEventAudioPlay3DList> stopSoundPlay3DList1;
        List<WorkEventAudioPlay3DList> stopSoundPlay3DList2;

        List<WorkEventAudioPlay> newSoundList1;
        List<WorkEventAudioPlay> newSoundList2;
        List<WorkEventAudioPlay> stopSoundList1;
        List<WorkEventAudioPlay> stopSoundList2;

        List<WorkEventAudioPlayList> newSoundPlayList1;
        List<WorkEventAudioPlayList> newSoundPlayList2;
        List<WorkEventAudioPlayList> stopSoundPlayList1;
        List<WorkEventAudioPlayList> stopSoundPlayList2;

        public SoundBank GetSoundBank(string name)
        {
            // Throws KeyNotFoundException for a name that was not a SoundBankMapping key, and
            // NullReferenceException before Initialize, when soundBanks is still null.
            return this.soundBanks[name];
        }

        public AudioCategory GetCategory(string c)
        {
            // Before Initialize there is no engine, so a default-constructed category is returned
            // instead of calling into XACT.
            AudioCategory ac = this.engine == null
                ? new AudioCategory()
                : this.engine.GetCategory(c);

            return ac;
        }

        public AudioEngine()
            : base()
        {
            this.audioEngineUpdateComplete = new StateChange(this.AudioEngineUpdateComplete);
            this.audioEngineUpdate = new WorkEventAudioEngineUpdate();
            // The update runs on the highest-priority worker queue.
            this.audioEngineUpdate.AddToWorkQueueMethod = Worker.AddHighest;
            this.audioEngineUpdate.Parent = this;
            // Pairs the update event with AudioEngineUpdateComplete, which does the list swap when
            // it finishes.
            this.Register(this.audioEngineUpdate, this.audioEngineUpdateComplete);

            this.newSound3DList1 = new List<WorkEventAudioPlay3D>();
            this.newSound3DList2 = new List<WorkEventAudioPlay3D>();
            this.audioEngineUpdate.New3DSounds = this.newSound3DList2;

            this.stopSound3DList1 = new List<WorkEventAudioPlay3D>();
            this.stopSound3DList2 = new List<WorkEventAudioPlay3D>();
            this.audioEngineUpdate.Stop3DSounds = this.stopSound3DList2;

            this.newSoundList1 = new List<WorkEventAudioPlay>();
            this.newSoundList2 = new List<WorkEventAudioPlay>();
            this.audioEngineUpdate.NewSounds = this.newSoundList2;

            this.stopSoundList1 = new List<WorkEventAudioPlay>();
            this.stopSoundList2 = new List<WorkEventAudioPlay>();
            this.audioEngineUpdate.StopSounds = this.stopSoundList2;

            this.newSoundPlayList1 = new List<WorkEventAudioPlayList>();
            this.newSoundPlayList2 = new List<WorkEventAudioPlayList>();
            this.audioEngineUpdate.NewSoundLists = this.newSoundPlayList2;

            this.stopSoundPlayList1 = new List<WorkEventAudioPlayList>();
            this.stopSoundPlayList2 = new List<WorkEventAudioPlayList>();
            this.audioEngineUpdate.StopSoundLists = this.stopSoundPlayList2;

            this.newSoundPlay3DList1 = new List<WorkEventAudioPlay3DList>();
            this.newSoundPlay3DList2 = new List<WorkEventAudioPlay3DList>();
            this.audioEngineUpdate.New3DSoundLists = this.newSoundPlay3DList2;

            this.stopSoundPlay3DList1 = new List<WorkEventAudioPlay3DList>();
            this.stopSoundPlay3DList2 = new List<WorkEventAudioPlay3DList>();
            this.audioEngineUpdate.Stop3DSoundLists = this.stopSoundPlay3DList2;

            // Gives the description property a value of the right type from construction on, so
            // PlaySound can read MaxParallelSounds even before Initialize.
            this.Description = new AudioEngineDescription();
        }

        public void PlaySound3D(WorkEventAudioPlay3D workEvent)
        {
            // Once this cycle's list holds MaxParallelSounds requests, further requests are
            // ignored: they are not queued and their state is left as it was. Stop requests have
            // no such cap.
            if (this.newSound3DList1.Count < this.description.MaxParallelSounds)
            {
                this.newSound3DList1.Add(workEvent);
                workEvent.StateEntity.State = WorkState.PROCESSING_STATE;
            }
        }

        public void StopSound3D(WorkEventAudioPlay3D workEvent)
        {
            this.stopSound3DList1.Add(workEvent);
        }

        public void PlaySound(WorkEventAudioPlay workEvent)
        {
            if (this.newSoundList1.Count < this.description.MaxParallelSounds)
            {
                this.newSoundList1.Add(workEvent);
                workEvent.StateEntity.State = WorkState.PROCESSING_STATE;
            }
        }

        public void StopSound(WorkEventAudioPlay workEvent)
        {
            this.stopSoundList1.Add(workEvent);
        }

        public void PlaySoundList(WorkEventAudioPlayList workEvent)
        {
            // Index is reset before the cap check, so a rejected list is still rewound to its
            // first entry.
            workEvent.Index = 0;
            if (this.newSoundPlayList1.Count < this.description.MaxParallelSounds)
            {
                this.newSoundPlayList1.Add(workEvent);
                workEvent.StateEntity.State = WorkState.PROCESSING_STATE;
            }
        }

        public void StopSoundList(WorkEventAudioPlayList workEvent)
        {
            this.stopSoundPlayList1.Add(workEvent);
        }

        public void PlaySound3DList(WorkEventAudioPlay3DList workEvent)
        {
            workEvent.Index = 0;
            if (this.newSoundPlay3DList1.Count < this.description.MaxParallelSounds)
            {
                this.newSoundPlay3DList1.Add(workEvent);
                workEvent.StateEntity.State = WorkState.PROCESSING_STATE;
            }
        }

        public void StopSound3DList(WorkEventAudioPlay3DList workEvent)
        {
            this.stopSoundPlay3DList1.Add(workEvent);
        }

        public CameraComponentDescription CameraDescription
        {
            // Write-only; forwards the camera settings to the update event, which is the only
            // place they are kept here.
            set { this.audioEngineUpdate.CameraDescription = value; }
        }

        public string EngineName
        {
            get { return this.description.AudioEngineName; }
        }

        public override void Initialize(BehaviorDescription d)
        {
            base.Initialize(d);
            // XNA's AudioEngine takes the path of a settings file, so AudioEngineName must name
            // one that exists at run time.
            this.engine = new Microsoft.Xna.Framework.Audio.AudioEngine(this.description.AudioEngineName);
            this.soundBanks = new Dictionary<string, SoundBank>();
            this.audioEngineUpdate.Engine = this.engine;
            this.audioEngineUpdate.AudioEngineService = this;

            WaveBank waveBank;
            // Wave banks are loaded before sound banks and are held in waveBanks but not otherwise
            // used in this class.
            foreach (var name in this.description.WaveBanks)
            {
                waveBank = new WaveBank(this.engine, name);
                this.waveBanks.Add(waveBank);
            }

            SoundBank soundBank;
            // Each mapping entry loads the file in Value and stores it under Key, which is the
            // name GetSoundBank expects.
            foreach (var kvp in this.description.SoundBankMapping)
            {
                soundBank = new SoundBank(this.engine, kvp.Value);
                this.soundBanks.Add(kvp.Key, soundBank);
            }

            // The first update cycle is queued only here, after the engine and banks exist;
            // AudioEngineUpdateComplete re-queues it after each cycle.
            this.audioEngineUpdate.AddToQueue();
        }

        /// <summary>
        /// Example for one pair: callers add A and B to newSound3DList1 while the update processes
        /// the old newSound3DList2. Here the filled list (A, B) becomes newSound3DList2 and is
        /// handed to the update, and the processed list becomes newSound3DList1 and is cleared for
        /// new calls. The order matters: clearing newSound3DList1 before tmp takes it would discard
        /// A and B.
        /// </summary>
        private void AudioEngineUpdateComplete(IBehaviorChild child)
        {
            var tmp = newSound3DList1;
            newSound3DList1 = newSound3DList2;
            newSound3DList1.Clear();
            newSound3DList2 = tmp;
            this.audioEngineUpdate.New3DSounds = this.newSound3DList2;

            tmp = this.stopSound3DList1;
            this.stopSound3DList1 = this.stopSound3DList2;
            this.stopSound3DList1.Clear();
            this.stopSound3DList2 = tmp;
            this.audioEngineUpdate.Stop3DSounds = this.stopSound3DList2;

            var soundtmp = this.newSoundList1;
            this.newSoundList1 = this.newSoundList2;
            this.newSoundList1.Clear();
            this.newSoundList2 = soundtmp;
            this.audioEngineUpdate.NewSounds = this.newSoundList2;

            soundtmp = this.stopSoundList1;
            this.stopSoundList1 = this.stopSoundList2;
            this.stopSoundList1.Clear();
            this.stopSoundList2 = soundtmp;
            this.audioEngineUpdate.StopSounds = this.stopSoundList2;

            var soundlisttmp = this.newSoundPlayList1;
            this.newSoundPlayList1 = this.newSoundPlayList2;
            this.newSoundPlayList1.Clear();
            this.newSoundPlayList2 = soundlisttmp;
            this.audioEngineUpdate.NewSoundLists = this.newSoundPlayList2;

            soundlisttmp = this.stopSoundPlayList1;
            this.stopSoundPlayList1 = this.stopSoundPlayList2;
            this.stopSoundPlayList1.Clear();
            this.stopSoundPlayList2 = soundlisttmp;
            this.audioEngineUpdate.StopSoundLists = this.stopSoundPlayList2;

            var sound3dlisttmp = this.newSoundPlay3DList1;
            this.newSoundPlay3DList1 = this.newSoundPlay3DList2;
            this.newSoundPlay3DList1.Clear();
            this.newSoundPlay3DList2 = sound3dlisttmp;
            this.audioEngineUpdate.New3DSoundLists = this.newSoundPlay3DList2;

            sound3dlisttmp = this.stopSoundPlay3DList1;
            this.stopSoundPlay3DList1 = this.stopSoundPlay3DList2;
            this.stopSoundPlay3DList1.Clear();
            this.stopSoundPlay3DList2 = sound3dlisttmp;
            this.audioEngineUpdate.Stop3DSoundLists = this.stopSoundPlay3DList2;

            // Re-queuing here keeps the update running once per completion; without it the cycle
            // stops after one pass.
            this.audioEngineUpdate.AddToQueue();
        }
    }
}
