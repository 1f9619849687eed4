/*
 * Voice behavior settings holding one speak event; Copy shares that event object, so both
 * descriptions then refer to the same event.
 */
using Integrity.AI;

namespace Integrity.Voice
{
    public class BehaviorVoiceSpeakDescription : BehaviorDescription
    {
        public WorkEventVoiceSpeak SpeakEvent;

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);

            BehaviorVoiceSpeakDescription bvsd = (BehaviorVoiceSpeakDescription)bd;
            SpeakEvent = bvsd.SpeakEvent;
        }
    }
}
