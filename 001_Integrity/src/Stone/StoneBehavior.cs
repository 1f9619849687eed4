/*
 * Cluster item behavior for a stone. It adds the stone component to the screen and, on a removal
 * request, queues an unregister event that runs inside the transform batch rather than on a worker
 * queue. When that event completes, the behavior calls Complete.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Integrity.AI;
using Integrity.Utils;
using Integrity.Component;
using Integrity.Collision;
using Integrity.Cluster;
using Integrity.GameMap;
using Integrity.Screen;
using Integrity.Screen.Play;
using Integrity.Work;

namespace Integrity.Stone
{
    public class StoneBehavior : ClusterItemBehavior
    {
        private StateChange unRegisterComplete;

        //Events
        private WorkEventUnregister unregisterEvent;

        private StoneBehaviorDescription description
        {
            get { return (StoneBehaviorDescription)this.Description; }
        }

        public StoneBehavior()
        {
            Description = new StoneBehaviorDescription();

            unRegisterComplete = new StateChange(UnRegisterComplete);

            //Events
            unregisterEvent = new WorkEventUnregister();
            Register(unregisterEvent, unRegisterComplete);
        }


        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);

            IPlayScreenService playScreenService = (IPlayScreenService)screenService.Services.GetService(typeof(IPlayScreenService));
            ITransformBatcherService batchService = (ITransformBatcherService)screenService.Services.GetService(typeof(ITransformBatcherService));

            // The unregister event is wired here rather than in the constructor because the map
            // and the transform batch come from the screen's services, so RemoveRequest must come
            // after AddChildren. Both services must be registered on the screen, or these lines
            // throw NullReferenceException.
            unregisterEvent.Component = description.Stone;
            unregisterEvent.AddToWorkQueueMethod = batchService.TransformBatch.AddWorkRequest;
            unregisterEvent.Map = playScreenService.Map;

            screenService.Add(description.Stone);
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);

            screenService.Remove(description.Stone);
        }

        public override void RemoveRequest()
        {
            base.RemoveRequest();

            // Queuing goes to the batch's AddWorkRequest, so the event runs when the transform
            // batch next executes.
            unregisterEvent.AddToQueue();
        }

        void UnRegisterComplete(IBehaviorChild child)
        {
            Complete();
        }
    }
}
