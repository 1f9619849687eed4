/*
 * Shares one WorkEventSwapBatch between two behaviors and exposes the pair as the screen's
 * ITransformBatcherService. On every update, the back end checks whether the batch is idle with
 * events waiting; if so, it swaps the batch and queues it at the highest work priority. When the
 * batch's work finishes, the front end's TransformComplete calls Sync on it. AddToScreen registers
 * the service and adds both behaviors to the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Component;
using Integrity.AI;
using Integrity.Screen;
using Integrity.Utils;
using Integrity.Work;

namespace Integrity.Collision
{
    public class TransformBatcher : ITransformBatcherService
    {
        TransformBatcherFrontEnd frontEnd;
        TransformBatcherBackEnd backEnd;

        WorkEventSwapBatch transformBatch;
        public WorkEventSwapBatch TransformBatch
        {
            get { return transformBatch; }
        }

        public Game Game
        {
            get
            {
                return ScreenManager.Instance.Game;
            }
        }

        public TransformBatcher()
        {
            frontEnd = new TransformBatcherFrontEnd();
            backEnd = new TransformBatcherBackEnd();
            
            transformBatch = new WorkEventSwapBatch();
            transformBatch.Parent = frontEnd;
            transformBatch.AddToWorkQueueMethod = Worker.AddHighest;

            // TransformBatch must be assigned before Initialize, because Initialize registers that
            // event with its completion callback.
            frontEnd.TransformBatch = this.transformBatch;
            frontEnd.Initialize();

            backEnd.TransformBatch = this.transformBatch;
        }

        public void AddToScreen(Integrity.Screen.Screen screen)
        {
            screen.Services.AddService(typeof(ITransformBatcherService), this);
            screen.Add(frontEnd);
            screen.Add(backEnd);
        }

        private class TransformBatcherFrontEnd : Behavior
        {
            public WorkEventSwapBatch TransformBatch;

            StateChange transformComplete;

            public TransformBatcherFrontEnd()
                : base()
            {
                transformComplete = TransformComplete;
                UpdateOrder = 100;
            }

            public void Initialize()
            {
                Register(TransformBatch, transformComplete);
            }

            public void TransformComplete(IBehaviorChild child)
            {
                TransformBatch.Sync();
            }
        }

        private class TransformBatcherBackEnd : Behavior
        {
            public WorkEventSwapBatch TransformBatch;

            public TransformBatcherBackEnd()
                : base()
            {
                UpdateOrder = 10000;
                UpdateFlag = true;
            }

            public override void Update()
            {
                // The batch is swapped and queued only when it is idle and has waiting events, so
                // it is never swapped while in another state or with nothing waiting.
                if (TransformBatch.StateEntity.State == WorkState.IDLE_STATE && TransformBatch.WaitingEventCount > 0)
                {
                    TransformBatch.Swap();
                    TransformBatch.AddToQueue();
                }

                // UpdateFlag is set again after every check, just as the constructor sets it.
                UpdateFlag = true;
            }
        }
    }
}
