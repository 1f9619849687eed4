/*
 * Exposes the shared transform work batch, a swap batch of work events.
 */
using Integrity.Work;

namespace Integrity.Collision
{
    public interface ITransformBatcherService
    {
        WorkEventSwapBatch TransformBatch { get; }
    }
}
