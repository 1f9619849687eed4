/*
 * Offers a camera-distance service that drives one repeating work event against the camera
 * service. Callers add or remove distance watches through Register and UnRegister, but these calls
 * only buffer the request. The buffered changes are applied to the work event when its run
 * completes, in CameraDistanceComplete, which then queues the event again. This keeps the watch
 * list unchanged while a run is in progress. AddChildren publishes the service, gives the work
 * event the camera service and queues the first run.
 */
namespace Integrity.Camera
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Screen;
    using AI;
    using Work;
    using Utils;

    public class CameraDistanceBehavior : Behavior, ICameraDistanceService
    {
        WorkEventCameraDistance workEventCameraDistance;
        StateChange cameraDistanceComplete;

        /// <summary>
        /// Pending additions and removals, applied and cleared together at the end of each run.
        /// </summary>
        List<CameraDistanceEvent> registerList;
        List<CameraDistanceEvent> unRegisterList;

        public CameraDistanceBehavior()
            : base()
        {
            registerList = new List<CameraDistanceEvent>();
            unRegisterList = new List<CameraDistanceEvent>();
            cameraDistanceComplete = new StateChange(CameraDistanceComplete);
            workEventCameraDistance = new WorkEventCameraDistance();
            workEventCameraDistance.Parent = this;
            // Each run of the distance event goes to the worker's normal queue.
            workEventCameraDistance.AddToWorkQueueMethod = Worker.AddNormal;
            Register(workEventCameraDistance, cameraDistanceComplete);
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            screenService.Services.AddService(typeof(ICameraDistanceService), this);            
            workEventCameraDistance.CameraService = (ICameraService)screenService.Services.GetService(typeof(ICameraService));
            // Starts the cycle; every later run is queued by CameraDistanceComplete.
            workEventCameraDistance.AddToQueue();
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Services.RemoveService(typeof(ICameraDistanceService));
        }

        public void CameraDistanceComplete(IBehaviorChild child)
        {
            // Additions are passed on before removals, so within one round removals are handed
            // over last.
            for (int i = 0; i < registerList.Count; i++)
            {
                workEventCameraDistance.Register(registerList[i]);
            }
            registerList.Clear();
            for (int i = 0; i < unRegisterList.Count; i++)
            {
                workEventCameraDistance.UnRegister(unRegisterList[i]);
            }
            unRegisterList.Clear();
            // Requeues unconditionally, so the event keeps running after every completion.
            workEventCameraDistance.AddToQueue();
        }

        public void Register(CameraDistanceEvent cde)
        {
            // Only buffered; the watch takes effect when the current run completes.
            registerList.Add(cde);
        }

        public void UnRegister(CameraDistanceEvent cde)
        {
            unRegisterList.Add(cde);
        }
    }
}
