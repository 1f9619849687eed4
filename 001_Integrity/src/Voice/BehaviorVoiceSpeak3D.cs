/*
 * Plays the description's list of sound names from a single sound bank as 3D audio through a
 * play-list work event. Playback is set up when the behavior is added to a screen service. When
 * the list finishes, the pooled per-sound events go back to the factory and the behavior
 * completes. Removing the behavior stops the list.
 */
using System;
using System.Collections.Generic;
using Integrity.AI;
using Integrity.Screen;
using Integrity.Audio;
using Integrity.Voice;
using Integrity.Utils;

namespace Integrity.Voice
{
    public class BehaviorVoiceSpeak3D : Behavior
    {
        private BehaviorVoiceSpeak3DDescription description
        {
            get
            {
                return (BehaviorVoiceSpeak3DDescription)Description;
            }
        }
        private StateChange playListEventComplete;
        private WorkEventAudioPlay3DList playListEvent;
        /// <summary>
        /// Pool that supplies one 3D play event per sound.
        /// </summary>
        private FactoryWorkEventAudioPlay3D factory;

        public BehaviorVoiceSpeak3D()
            : base()
        {
            Description = new BehaviorVoiceSpeak3DDescription();
            playListEventComplete = new StateChange(PlayListEventComplete);
            playListEvent = new WorkEventAudioPlay3DList();
            // The list is created once and cleared on each AddPlayList call.
            playListEvent.AudioPlayEvents = new List<Integrity.Audio.WorkEventAudioPlay3D>();
            Register(playListEvent, playListEventComplete);
            factory = new FactoryWorkEventAudioPlay3D();
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);

            // Playback starts here, when the behavior joins a screen service, not in Initialize.
            AddPlayList(description.SoundBank, description.Sounds);

        }

        public override void RemoveRequest()
        {
            base.RemoveRequest();
            // Stops the list's audio when the behavior is asked to be removed.
            ScreenManager.Instance.AudioEngineService.StopSound3DList(playListEvent);
        }

        protected void AddPlayList(string soundBankName, List<string> soundList)
        {
            playListEvent.AudioPlayEvents.Clear();
            // Clearing the list and resetting Index to 0 restarts playback from the first sound.
            playListEvent.Index = 0;
            foreach (var item in soundList)
            {
                var audioPlay3D = factory.New();
                audioPlay3D.SoundBankName = soundBankName;
                audioPlay3D.SoundName = item;
                // Each sound takes the description's component description and pitch.
                audioPlay3D.ComponentDescription = description.ComponentDescription;
                audioPlay3D.Pitch = description.Pitch;
                playListEvent.AudioPlayEvents.Add(audioPlay3D);
            }
            ScreenManager.Instance.AudioEngineService.PlaySound3DList(playListEvent);
        }

        private void PlayListEventComplete(IBehaviorChild child)
        {
            // Events go back to the pool but stay in the list until the next AddPlayList clears
            // it.
            foreach (var item in playListEvent.AudioPlayEvents)
            {
                factory.Free(item);
            }           
            Complete();
        }
    }
}
