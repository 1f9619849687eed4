/*
 * Executes every batched work event in list order with the same yield, then completes them all
 * together. The completion happens at the end of Execute when SyncOnExecute is set, or later when
 * a caller calls Sync.
 */
namespace Integrity.Work
{
    using LibNoise.Xna;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;

    public class WorkEventSyncBatch : WorkEventBatch
    {
        public bool SyncOnExecute;


        public override void Execute(Yield yield)
        {
            for (int i = 0; i < base.batchedRequests.Count; i++)
            {
                WorkEvent workEvent = base.batchedRequests[i];
                workEvent.Execute(yield);
            }
            if (this.SyncOnExecute)
            {
                this.Sync();
            }
        }

        public void Sync()
        {
            for (int i = 0; i < base.batchedRequests.Count; i++)
            {
                WorkEvent workEvent = base.batchedRequests[i];
                workEvent.Complete();
            }
        }
    }
}
