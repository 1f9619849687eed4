/*
 * Settings for a behavior that speaks sounds in 3D: a component, a sound bank name, a list of
 * sound names and a pitch. The constructor starts an empty sound list, but Copy replaces it with
 * the source's list, so both descriptions then share one list.
 */
using System;
using System.Collections.Generic;
using Integrity.AI;
using Integrity.Component;
using Integrity.GameMap;

namespace Integrity.Voice
{
    public class BehaviorVoiceSpeak3DDescription : BehaviorDescription
    {
        public MapComponentDescription ComponentDescription;
        public string SoundBank;
        public List<String> Sounds;
        public float Pitch;

        public BehaviorVoiceSpeak3DDescription()
        {
            Sounds = new List<string>();
        }

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            BehaviorVoiceSpeak3DDescription vs3d =
                (BehaviorVoiceSpeak3DDescription)bd;
            this.ComponentDescription = vs3d.ComponentDescription;
            this.Sounds = vs3d.Sounds;
            this.Pitch = vs3d.Pitch;
            this.SoundBank = vs3d.SoundBank;
        }
    }
}
