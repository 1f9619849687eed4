using System;
using System.Collections.Generic;
using Integrity.AI;
using LibNoise.Xna;

namespace Integrity.Work
{
    /// <summary>
    /// The purpose of this class is to manage the resumption of other
    /// work events based upon the sim time of the game.  This allows
    /// us to keep the game on a specific slow time scale (sim time)
    /// vs. the current speed at which the system is running.
    /// </summary>
    public class WorkEventSleepAlarm : WorkEvent
    {
        /// <summary>
        /// The sleeping events.
        /// </summary>
        private List<WorkEventSleep> sleepingEvents;

        /// <summary>
        /// The current SimTime.
        /// </summary>
        public double currentTime;

        /// <summary>
        /// Allows behaviors to add new sleep events directly,
        /// and the events get resumed based upon calculating
        /// their own awake time.  Remove event will be
        /// called on the subscribers.
        /// </summary>
        public List<WorkEventSleep> AwakeEvents;

        /// <summary>
        /// Number of work events waiting to wake up.
        /// </summary>
        public int SleepCount { get { return sleepingEvents.Count; } }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public WorkEventSleepAlarm()
        {
            // Sleeping events are kept in ascending wake time order, so only the front of the list
            // needs checking.
            sleepingEvents = new List<WorkEventSleep>();
        }

        /// <summary>
        /// Search throught the sleeping events and execute their Execute method
        /// when the current time has reached their awake time.
        /// </summary>
        /// <param name="yield">The yield event.</param>
        public override void  Execute(Yield yield)
        {
            //Walk through the list of sleeping events.
            while (sleepingEvents.Count > 0)
            {
                //The event is ready to enter the message queue way.
                WorkEventSleep sleepEvent = sleepingEvents[0];

                //We've hit our quota for delta time.
                if (sleepEvent.AwakeTime > currentTime)
                    break;

                //Execute the sleep event.
                sleepEvent.Execute(yield);
                // The event is removed only after its Execute returns.
                sleepingEvents.RemoveAt(0);

                //Put it back into the pool.
                sleepEvent.Complete();
            }

            //This is inefficient as another mode of doing this would be to insert the
            //event into the list at a given location.  Currently we just add to the
            //end and then rely on some efficient sorting.
            //Check if there are any new events to go awake for the next
            //cycle.  Compute their next wake up time and add them to the
            //sleep events.
            if (AwakeEvents.Count > 0)
            {
                // Wake times are computed against this step's currentTime, so new sleepers can
                // fire no earlier than the next Execute.
                for (int i = 0; i < AwakeEvents.Count; i++)
                {
                    AwakeEvents[i].CalculateAwakeTime(currentTime);
                    // These events are added after the wake loop, so one that is already due does
                    // not run during this call.
                    sleepingEvents.Add(AwakeEvents[i]);
                }

                //Sort the list to ensure all future events are grouped
                //in ascending time order in the list (each item's awakeTime
                //is greater than the previous awakeTime).
                sleepingEvents.Sort();
                // AwakeEvents is not null-checked; it must be assigned before the first Execute.
                AwakeEvents.Clear();
            }

            //Forward this call to our base class.
            base.Execute(yield);
        }
    }
}
