using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Integrity.Screen;
using Integrity.Work;
using Integrity.Collision;
using Integrity.AI;
using Integrity.SkinnedModel;
using Microsoft.Xna.Framework.Graphics;


namespace Integrity.Audio
{
    /// <summary>
    /// Copy takes the wave bank list and sound bank mapping by reference, so the two descriptions
    /// share those collections.
    /// </summary>
    public class AudioEngineDescription : BehaviorDescription
    {
        /// <summary>
        /// Defaults to five sounds at once unless a copied description overrides it.
        /// </summary>
        public int MaxParallelSounds = 5;
        public string AudioEngineName;
        public Dictionary<string, string> SoundBankMapping;
        public List<string> WaveBanks;
        
        public AudioEngineDescription()
        {
        }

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
    /// Holds a list of audio play events and an index into it.
    /// </summary>
    public class WorkEventAudioPlayList : WorkEvent
    {
        public  int Index;
        public List<WorkEventAudioPlay>  AudioPlayEvents;

        public WorkEventAudioPlayList()
            : base()
        {
        }
    }
}
