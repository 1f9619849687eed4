/*
 * Work event that gathers other work events and runs them one after another on whatever thread
 * executes the batch. It completes each one in turn before finishing its own work through the base
 * Execute.
 */
using System.Collections.Generic;
using Integrity.Utils;
using LibNoise.Xna;

namespace Integrity.Work
{
    public class WorkEventBatch : WorkEvent
    {
        protected List<WorkEvent> batchedRequests;
        public AddToWorkQueue AddWorkRequest;

        public WorkEventBatch()
        {
            batchedRequests = new List<WorkEvent>();
            // Initial capacity only; the list grows past 100 as needed.
            batchedRequests.Capacity = 100;
            AddWorkRequest = AddWork;
        }

        public virtual void AddWork(WorkEvent wr)
        {
            wr.StateEntity.State = Integrity.Work.WorkState.IN_QUEUE_STATE;
            batchedRequests.Add(wr);
        }

        /// <summary>
        /// Execute does not clear the list, so without Reset the same requests run again on the
        /// next execution.
        /// </summary>
        public virtual void Reset()
        {
            batchedRequests.Clear();
        }

        public override void Execute(Yield yield)
        {
            //Execute all batched requests
            for (int i = 0; i < batchedRequests.Count; i++)
            {
                WorkEvent br = batchedRequests[i];
                br.Execute(yield);
                br.Complete();
            }

            base.Execute(yield);
        }
    }
}
