/*
 * Plays an ordered list of sounds from one sound bank and completes when the play-list event
 * completes. A subclass calls AddPlayList, which fills one reusable play-list event with pooled
 * play events and hands it to the audio engine. When the event completes, PlayListEventComplete
 * returns every play event to the factory and completes the behavior.
 */
namespace Integrity.Voice
{
    using Integrity.AI;
    using Integrity.Audio;
    using Integrity.Screen;
    using Integrity.Utils;
    using System;
    using System.Collections.Generic;

    public class BehaviorVoiceSpeakMono : Behavior
    {
        private StateChange playListEventComplete;
        private WorkEventAudioPlayList playListEvent;
        private FactoryWorkEventAudioPlay factory;

        public BehaviorVoiceSpeakMono()
        {
            base.Description = new BehaviorVoiceSpeakMonoDescription();
            this.playListEventComplete = new StateChange(this.PlayListEventComplete);
            this.playListEvent = new WorkEventAudioPlayList();
            this.playListEvent.AudioPlayEvents = new List<WorkEventAudioPlay>();
            base.Register(this.playListEvent, this.playListEventComplete);
            this.factory = new FactoryWorkEventAudioPlay();
        }

        protected void AddPlayList(string soundBankName, List<string> soundList)
        {
            // Clearing the list and resetting Index to 0 makes the event start again from its
            // first entry, holding only the new sounds.
            this.playListEvent.AudioPlayEvents.Clear();
            this.playListEvent.Index = 0;
            foreach (string str in soundList)
            {
                WorkEventAudioPlay item = this.factory.New();
                item.SoundBankName = soundBankName;
                item.SoundName = str;
                this.playListEvent.AudioPlayEvents.Add(item);
            }
            ScreenManager.Instance.AudioEngineService.PlaySoundList(this.playListEvent);
        }

        private void PlayListEventComplete(IBehaviorChild child)
        {
            foreach (WorkEventAudioPlay play in this.playListEvent.AudioPlayEvents)
            {
                this.factory.Free(play);
            }
            base.Complete();
        }
    }
}
