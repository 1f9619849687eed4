/*
 * Base unit of queued work: it tracks its own state, puts itself on a work queue through a
 * replaceable delegate, runs Execute with a yield callback, and on Complete flags its parent
 * behavior for update. The queue method defaults to Worker.AddNormal.
 */
using System;
using Integrity.AI;
using Integrity.Utils;
using LibNoise.Xna;

namespace Integrity.Work
{
    public class WorkEvent : IBehaviorChild, IDisposable
    {
        public Behavior Parent
        {
            get;
            set;
        }

        public AddToWorkQueue AddToWorkQueueMethod
        {
            get;
            set;
        }

        public StateEntity StateEntity
        {
            get;
            set;
        }

        public WorkEvent()
        {
            StateEntity = new WorkState();
            AddToWorkQueueMethod = Worker.AddNormal;
        }

        public virtual void Dispose() { }

        /// <summary>
        /// The state is set before the delegate runs, so the event already reads as queued by the
        /// time it is in the queue.
        /// </summary>
        public void AddToQueue()
        {
            StateEntity.State = WorkState.IN_QUEUE_STATE;
            AddToWorkQueueMethod(this);
        }

        public virtual void Execute(Yield yield) { }
        
        /// <summary>
        /// A null Parent is allowed; then only the state changes.
        /// </summary>
        public virtual void Complete()
        {
            StateEntity.State = WorkState.COMPLETE_STATE;

            if (Parent != null)
            {
                Parent.UpdateFlag = true;
            }
        }

        public bool IsIdle()
        {
            return StateEntity.State == WorkState.IDLE_STATE;
        }
    }
}
