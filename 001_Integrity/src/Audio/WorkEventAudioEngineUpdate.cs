/*
 * Work event that runs one pass of audio playback for plain cues, 3D cues and ordered lists of
 * each. For every kind, Execute first retires cues that have stopped and completes their play
 * events, then starts the entries waiting in the New lists, and finally stops the entries in the
 * Stop lists. After all four kinds it calls the XACT engine's Update. The New and Stop lists are
 * filled from outside and are never cleared here, so an entry left in them is started or stopped
 * again on every pass. 3D cues are positioned from their component's world matrix and from
 * CameraDescription.
 */
namespace Integrity.Audio
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework.Audio;
    using Integrity.Work;
    using Integrity.Camera;

    public class WorkEventAudioEngineUpdate : WorkEvent
    {
        public Microsoft.Xna.Framework.Audio.AudioEngine Engine;

        public List<WorkEventAudioPlay3D> New3DSounds;
        public List<WorkEventAudioPlay3D> Stop3DSounds;
        public CameraComponentDescription CameraDescription;

        /// <summary>
        /// Playing cues are kept in the working lists. The expired lists collect finished entries
        /// during a scan so they can be removed afterwards, because removing from a List inside its
        /// own foreach throws InvalidOperationException.
        /// </summary>
        private List<WorkEventAudioPlay3D> working3DSounds;
        private List<WorkEventAudioPlay3D> expired3DSounds;

        public List<WorkEventAudioPlay3DList> New3DSoundLists;
        public List<WorkEventAudioPlay3DList> Stop3DSoundLists;
        public List<WorkEventAudioPlay3DList> working3DSoundLists;
        public List<WorkEventAudioPlay3DList> expired3DSoundLists;

        public List<WorkEventAudioPlay> NewSounds;
        public List<WorkEventAudioPlay> StopSounds;
        private List<WorkEventAudioPlay> workingSounds;
        private List<WorkEventAudioPlay> expiredSounds;

        public List<WorkEventAudioPlayList> NewSoundLists;
        public List<WorkEventAudioPlayList> StopSoundLists;
        public List<WorkEventAudioPlayList> workingSoundLists;
        public List<WorkEventAudioPlayList> expiredSoundLists;

        public IAudioEngineService AudioEngineService;

        public WorkEventAudioEngineUpdate()
        {
            this.expired3DSounds = new List<WorkEventAudioPlay3D>();
            this.working3DSounds = new List<WorkEventAudioPlay3D>();

            this.working3DSoundLists = new List<WorkEventAudioPlay3DList>();
            this.expired3DSoundLists = new List<WorkEventAudioPlay3DList>();

            this.workingSounds = new List<WorkEventAudioPlay>();
            this.expiredSounds = new List<WorkEventAudioPlay>();

            this.workingSoundLists = new List<WorkEventAudioPlayList>();
            this.expiredSoundLists = new List<WorkEventAudioPlayList>();      
        }

        /// <summary>
        /// Lists are handled before single cues and plain before 3D, and Engine.Update runs once
        /// per pass after all of them.
        /// </summary>
        public override void Execute(LibNoise.Xna.Yield yield)
        {
            this.UpdateSoundLists();
            this.UpdateSounds();
            this.Update3DSoundLists();
            this.Update3DSounds();
            this.Engine.Update();

            base.Execute(yield);
        }

        /// <summary>
        /// Each call fetches a new cue from the named sound bank, so the play event's Cue always
        /// refers to its latest start. The Pitch variable is set before Play.
        /// </summary>
        private void PlayWorkEvent(WorkEventAudioPlay ap)
        {
            SoundBank sb = this.AudioEngineService.GetSoundBank(ap.SoundBankName);
            ap.Cue = sb.GetCue(ap.SoundName);
            ap.Cue.SetVariable("Pitch", ap.Pitch);
            ap.Cue.Play();
        }

        private void UpdateSoundLists()
        {
            // Find sounds lists that have expired and remove them.
            // If there are more, start them.
            foreach (WorkEventAudioPlayList apl in this.workingSoundLists)
            {
                // A list's current cue is read at its Index, so each list needs at least one play
                // event. For a list with three events whose last cue stops, Index goes from 2 to
                // 3, which reaches Count and sends the list to expired, where it is completed.
                Cue cue = apl.AudioPlayEvents[apl.Index].Cue;
                if (cue.IsStopped || cue.IsStopping)
                {
                    apl.Index++;
                    // A stop request ends the whole list instead of letting it move on.
                    if (apl.IsStopped || apl.Index >= apl.AudioPlayEvents.Count)
                    {
                        this.expiredSoundLists.Add(apl);
                    }
                    else
                    {
                        this.PlayWorkEvent(apl.AudioPlayEvents[apl.Index]);
                    }
                }
            }

            foreach (WorkEventAudioPlayList apl in this.expiredSoundLists)
            {
                this.workingSoundLists.Remove(apl);
                apl.Complete();
            }
            this.expiredSoundLists.Clear();

            // Add and start audio sounds lists waiting in the queue.
            foreach (WorkEventAudioPlayList apl in this.NewSoundLists)
            {
                // Starts with the first cue. Index is not reset here, so a reused list must come
                // in with Index at 0; an earlier stop is cleared.
                apl.IsStopped = false;
                // Lists started here are first checked for a stopped cue on the next pass, because
                // the scan above has already run.
                this.PlayWorkEvent(apl.AudioPlayEvents[0]);
                this.workingSoundLists.Add(apl);
            }

            // Check if a sound list needs to stop.
            foreach (WorkEventAudioPlayList apl in this.StopSoundLists)
            {
                // The list is marked even when Index is already past the end; the current cue is
                // stopped only if it has been fetched.
                apl.IsStopped = true;
                if (apl.Index < apl.AudioPlayEvents.Count)
                {
                    Cue cue = apl.AudioPlayEvents[apl.Index].Cue;
                    if (cue != null)
                    {
                        // Once the current cue stops, the next pass ends the list.
                        cue.Stop(AudioStopOptions.Immediate);
                    }
                }
            }
        }
 
        private void UpdateSounds()
        {
            // Find sounds that have expired and remove them.
            foreach (WorkEventAudioPlay ap in this.workingSounds)
            {
                // A cue counts as finished once it is stopping, not only when fully stopped, so
                // its play event completes as soon as a stop begins.
                if (ap.Cue.IsStopped || ap.Cue.IsStopping)
                {
                    this.expiredSounds.Add(ap);
                }
            }

            foreach (WorkEventAudioPlay ap in this.expiredSounds)
            {
                this.workingSounds.Remove(ap);
                ap.Complete();
            }
            this.expiredSounds.Clear();

            // Add and start audio sounds waiting in the queue.
            foreach (WorkEventAudioPlay ap in this.NewSounds)
            {
                this.PlayWorkEvent(ap);
                this.workingSounds.Add(ap);
            }

            // Stop the sounds that were asked to stop.
            foreach (WorkEventAudioPlay ap in this.StopSounds)
            {
                // A sound that has never been started has no Cue and is skipped.
                if (ap.Cue != null)
                {
                    ap.Cue.Stop(AudioStopOptions.Immediate);
                }
            }
        }

        /// <summary>
        /// The emitter takes the translation of the component's world matrix, and the listener
        /// takes the camera position and up vector. Forward is the camera-to-target vector and is
        /// not normalized here. Apply3D is called before Play, so the cue starts with these
        /// positions.
        /// </summary>
        private void Play3DWorkEvent(WorkEventAudioPlay3D ap)
        {
            SoundBank sb = this.AudioEngineService.GetSoundBank(ap.SoundBankName);
            ap.Cue = sb.GetCue(ap.SoundName);
            ap.Emitter.Position = ap.ComponentDescription.World.Translation;
            ap.Listener.Position = this.CameraDescription.Position;
            ap.Listener.Up = this.CameraDescription.UpVector;
            ap.Listener.Forward = this.CameraDescription.Target - this.CameraDescription.Position;
            ap.Cue.Apply3D(ap.Listener, ap.Emitter);
            ap.Cue.SetVariable("Pitch", ap.Pitch);
            ap.Cue.Play();
        }

        private void Update3DSoundLists()
        {
            // Find sounds lists that have expired and remove them.
            // If there are more, start them.
            foreach (WorkEventAudioPlay3DList apl in this.working3DSoundLists)
            {
                // Unlike UpdateSoundLists, a list marked stopped is expired on the next pass
                // without waiting for its current cue to report stopped.
                if (apl.IsStopped)
                {
                    this.expired3DSoundLists.Add(apl);
                }
                else
                {
                    Cue cue = apl.AudioPlayEvents[apl.Index].Cue;
                    if (cue.IsStopped || cue.IsStopping)
                    {
                        apl.Index++;
                        if (apl.Index >= apl.AudioPlayEvents.Count)
                        {
                            this.expired3DSoundLists.Add(apl);
                        }
                        else
                        {
                            this.Play3DWorkEvent(apl.AudioPlayEvents[apl.Index]);
                        }
                    }
                }
            }

            foreach (WorkEventAudioPlay3DList apl in this.expired3DSoundLists)
            {
                this.working3DSoundLists.Remove(apl);
                apl.Complete();
            }
            this.expired3DSoundLists.Clear();

            // Add and start audio sounds lists waiting in the queue.
            foreach (WorkEventAudioPlay3DList apl in this.New3DSoundLists)
            {
                apl.IsStopped = false;
                // As with plain lists, the first event is started whatever Index holds, and each
                // list needs at least one event.
                this.Play3DWorkEvent(apl.AudioPlayEvents[0]);
                this.working3DSoundLists.Add(apl);
            }

            // Check if a sound list needs to stop.
            foreach (WorkEventAudioPlay3DList apl in this.Stop3DSoundLists)
            {
                apl.IsStopped = true;
                if (apl.Index < apl.AudioPlayEvents.Count)
                {
                    Cue cue = apl.AudioPlayEvents[apl.Index].Cue;
                    if (cue != null)
                    {
                        cue.Stop(AudioStopOptions.Immediate);
                    }
                }
            }
        }

        private void Update3DSounds()
        {
            // Update those currently playing
            for(int i = 0; i < this.working3DSounds.Count; i++)
            {
                // Still-playing cues get their emitter and listener refreshed each pass, so the
                // sound follows the moving component and camera. Only IsStopped is checked here,
                // so a cue that is still stopping keeps being positioned.
                if (!this.working3DSounds[i].Cue.IsStopped)
                {
                    WorkEventAudioPlay3D ap = this.working3DSounds[i];
                    ap.Emitter.Position = ap.ComponentDescription.World.Translation;
                    ap.Listener.Position = this.CameraDescription.Position;
                    ap.Listener.Up = this.CameraDescription.UpVector;
                    ap.Listener.Forward = this.CameraDescription.Target - this.CameraDescription.Position;
                    ap.Cue.Apply3D(ap.Listener, ap.Emitter);
                }
                else
                {
                    this.expired3DSounds.Add(this.working3DSounds[i]);
                }
            }

            for (int i = 0; i < this.expired3DSounds.Count; i++)
            {
                WorkEventAudioPlay3D ap = this.expired3DSounds[i];
                this.working3DSounds.Remove(ap);
                ap.Complete();
            }
            this.expired3DSounds.Clear();

            // Same setup as Play3DWorkEvent.
            for (int i = 0; i < this.New3DSounds.Count; i++)
            {
                WorkEventAudioPlay3D ap = this.New3DSounds[i];
                SoundBank sb = this.AudioEngineService.GetSoundBank(ap.SoundBankName);
                ap.Cue = sb.GetCue(ap.SoundName);
                ap.Emitter.Position = ap.ComponentDescription.World.Translation;
                ap.Listener.Position = this.CameraDescription.Position;
                ap.Listener.Up = this.CameraDescription.UpVector;
                ap.Listener.Forward = this.CameraDescription.Target - this.CameraDescription.Position;
                ap.Cue.Apply3D(ap.Listener, ap.Emitter);
                ap.Cue.SetVariable("Pitch", ap.Pitch);
                ap.Cue.Play();
                this.working3DSounds.Add(ap);
            }

            foreach (WorkEventAudioPlay3D ap in this.Stop3DSounds)
            {
                // Each entry must already have been started, since its Cue is used directly.
                ap.Cue.Stop(AudioStopOptions.Immediate);
            }
        }
    }
}
