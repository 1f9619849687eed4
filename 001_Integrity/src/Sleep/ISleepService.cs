/*
 * Accepts sleep work events, one at a time, through AddSleepEvent.
 */
using Integrity.Work;

namespace Integrity.Sleep
{
    public interface ISleepService
    {
        void AddSleepEvent(WorkEventSleep wes);
    }
}
