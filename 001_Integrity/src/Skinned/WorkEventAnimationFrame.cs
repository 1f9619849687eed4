/*
 * Work event that carries only a frame time and adds no logic to WorkEvent.
 */
namespace Integrity.Skinned
{
    using System;
    using Integrity.Work;

    public class WorkEventAnimationFrame : WorkEvent
    {
        public TimeSpan FrameTime;

        public WorkEventAnimationFrame()
        {
        }
    }
}
