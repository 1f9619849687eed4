/*
 * Adds no fields; the inherited Copy handles its single speak event.
 */
using Integrity.AI;

namespace Integrity.Voice
{
    public class BehaviorVoiceSpeakMonoDescription : BehaviorVoiceSpeakDescription
    {
      
    }
}
