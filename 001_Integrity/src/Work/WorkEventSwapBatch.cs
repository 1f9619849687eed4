using System.Collections.Generic;
using System.Linq;
using LibNoise.Xna;

namespace Integrity.Work
{
    /// <summary>
    /// The purpose of this class is to allow for batches of work events to be
    /// synchronized, but then have the additional requests from other threads
    /// to process work events to batch for synchronization in the next work phase.
    /// With normal batches, once the batch starts being created, all work requests
    /// must wait.  This basically allows non-simulation queues to progress but
    /// have them aquire batches during the next work phase.
    /// </summary>
    public class WorkEventSwapBatch : WorkEventSyncBatch
    {
        /// <summary>
        /// The list that captures work requests while it hooked in as the
        /// batched requests when the Swap method is invoked.
        /// </summary>
        List<WorkEvent> batchedRequestsWaiting;

        /// <summary>
        /// Basic constructor setting the capacity of the second list.
        /// </summary>
        public WorkEventSwapBatch()
        {
            // Requests arriving during a work phase go into this list; Swap later promotes it to
            // the active batch.
            batchedRequestsWaiting = new List<WorkEvent>();
            // The capacity is set up front so the list does not reallocate during normal use.
            batchedRequestsWaiting.Capacity = 100;
        }

        /// <summary>
        /// Clear both lists.
        /// </summary>
        public override void Reset()
        {
            // base.Reset is expected to clear the active batch; the waiting list is cleared here
            // as well.
            base.Reset();
            batchedRequestsWaiting.Clear();
        }

        /// <summary>
        /// The number of waiting work events in the second list.
        /// </summary>
        public int WaitingEventCount
        {
            get
            {
                return batchedRequestsWaiting.Count;
            }
        }

        /// <summary>
        /// A new work event request is placed in the second list.
        /// </summary>
        /// <param name="wr">New work event.</param>
        public override void AddWork(WorkEvent wr)
        {
            // Unlike the base batch, new work is held for the next phase rather than joining the
            // one already running.
            batchedRequestsWaiting.Add(wr);
        }

        /// <summary>
        /// This is a specific method for Camera work.  The problem with Camera work
        /// is that a camera may be created during the simulation phase so it must be
        /// considered an additional request during the batch.  Hence it must be placed
        /// into the batched requests directly.
        /// </summary>
        /// <param name="we"></param>
        public void AddNonWaitingWorkRequest(WorkEvent we)
        {
            // This skips the waiting list, so the event is processed in the batch already in
            // progress.
            batchedRequests.Add(we);
        }

        /// <summary>
        /// Swap the two lists.  This is usually done just before beginning to
        /// invoke the Sync method.
        /// </summary>
        public void Swap()
        {
            // Clearing before the swap means the emptied list becomes the new waiting list, and
            // the requests that were waiting become the active batch.
            batchedRequests.Clear();
            List<WorkEvent> temp = batchedRequests;
            batchedRequests = batchedRequestsWaiting;
            batchedRequestsWaiting = temp;
        }
    }
}
