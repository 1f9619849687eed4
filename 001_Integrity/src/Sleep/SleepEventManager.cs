#define USE_LINQ
namespace Integrity.Sleep
{
#if USE_LINQ
#endif
   using Integrity.AI;
   using Integrity.Utils;
   using Integrity.Screen;
   using Integrity.Work;
   using System.Collections.Generic;

   /// <summary>
   /// Manager that handles all sleep events; *similar to worker
   /// Trees that sleep use this service to add a sleep event
   /// the service creates one work event that gathers all the queued
   /// awakenings and batches them together when a slot is availible
   /// </summary>

   public class SleepEventManager : Behavior, ISleepService
   {
      StateChange sleepAlarmComplete;
      WorkEventSleepAlarm sleepAlarm;
      List<WorkEventSleep> awakeEvents;
      List<WorkEventSleep> waitingEvents;
      public SleepEventManager()
      {
         awakeEvents = new List<WorkEventSleep>();
         waitingEvents = new List<WorkEventSleep>();
         // Setup the sleep alarm event
         sleepAlarmComplete = new StateChange(SleepAlarmComplete);
         sleepAlarm = new WorkEventSleepAlarm();
         sleepAlarm.AwakeEvents = awakeEvents;
         sleepAlarm.Parent = this;
         sleepAlarm.AddToWorkQueueMethod = Worker.AddNormal;
         Register(sleepAlarm, sleepAlarmComplete);
         // Add this service for people to use
         ScreenManager.Instance.GlobalScreen.Services.AddService(typeof(ISleepService), this);
         Description = new BehaviorDescription();
      }
      public override void Dispose()
      {
         base.Dispose();
         ScreenManager.Instance.GlobalScreen.Services.RemoveService(typeof(ISleepService));
      }
      public override void Initialize(BehaviorDescription d)
      {
         // Set its time to now and commit to work queue
         sleepAlarm.StateEntity.State = WorkState.IDLE_STATE;
         sleepAlarm.currentTime = ScreenManager.Instance.UpdateTime.TotalGameTime.TotalSeconds;
         base.Initialize(d);
      }
      // Every sleep request that trees make is put on a waiting list,
      // the waiting list and awakening list are flipped when the sleep alarm
      // goes off, so it has a list of wake events ready
      public void AddSleepEvent(WorkEventSleep wes)
      {
         waitingEvents.Add(wes);
         wes.StateEntity.State = WorkState.IN_QUEUE_STATE; 
         // If the sleep alarm is idle, wake it up
         if (sleepAlarm.StateEntity.State == WorkState.IDLE_STATE)
         {
            // simulate a state change
            UpdateFlag = true;
            sleepAlarm.StateEntity.State = WorkState.COMPLETE_STATE;
         }
      }
      void SleepAlarmComplete(IBehaviorChild child)
      {
         // Swap the awake events and wakeup events
         List<WorkEventSleep> t = awakeEvents;
         awakeEvents = waitingEvents;
         waitingEvents = t;
         sleepAlarm.currentTime = ScreenManager.Instance.UpdateTime.TotalGameTime.TotalSeconds;
         sleepAlarm.AwakeEvents = awakeEvents;
         sleepAlarm.AddToQueue();
      }
   }
}
