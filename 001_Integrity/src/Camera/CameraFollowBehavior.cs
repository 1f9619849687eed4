/*
 * Lets other code make the camera follow an IFollowable. Follow fills a WorkEventCameraTarget with
 * the target, the play screen's Map, an optional cluster service and a queue method taken from the
 * caller's batch, then queues it. The event is given the camera service's work description as its
 * own Description. TargetComplete then copies the camera fields from that work description into
 * the update description and flags the change. AddChildren must run before TargetComplete, because
 * cameraService is only assigned there.
 */
using Integrity.AI;
using Integrity.Utils;
using Integrity.GameMap;
using Integrity.Work;
using Microsoft.Xna.Framework;
using Integrity.Screen;
using Integrity.Screen.Play;
using Integrity.Cluster;

namespace Integrity.Camera
{
    public class CameraFollowBehavior : Behavior, ICameraFollowService
    {
        /// <summary>
        /// Typed view of Description; the cast throws if Description is replaced with a different
        /// BehaviorDescription type.
        /// </summary>
        private CameraFollowBehaviorDescription CameraBehaviorDescription { get { return (CameraFollowBehaviorDescription)Description; } }

        protected WorkEventCameraTarget workEventTarget;
        private StateChange targetComplete;
        /// <summary>
        /// Built with a default MapComponentDescription and handed to the target event as its
        /// CollisionTestComponent; it is not added to any screen in this class.
        /// </summary>
        private MapComponent collisionTestComponent;

        private ICameraService cameraService;

        public CameraFollowBehavior()
        {
            targetComplete = TargetComplete;

            workEventTarget = new WorkEventCameraTarget();
            workEventTarget.Parent = this;

            // Pairs the target event with TargetComplete, the handler that publishes the work
            // description's camera values.
            Register(workEventTarget, targetComplete);

            collisionTestComponent = new MapComponent();
            collisionTestComponent.Initialize(new MapComponentDescription());

            workEventTarget.CollisionTestComponent = collisionTestComponent;

            Description = new CameraFollowBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription d)
        {
            base.Initialize(d);
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            cameraService = (ICameraService)screenService.Services.GetService(typeof(ICameraService));
            // Puts the event back to idle each time the behavior joins a screen, before its
            // Description is pointed at the camera's work description.
            workEventTarget.StateEntity.State = WorkState.IDLE_STATE;            
            workEventTarget.Description = cameraService.WorkDescription;

            UpdateFlag = false;


            // Published so other screen code can reach Follow through ICameraFollowService;
            // RemoveChildren takes it back out.
            screenService.Services.AddService(typeof(ICameraFollowService), this);
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Services.RemoveService(typeof(ICameraFollowService));
        }

        public virtual void Follow(WorkEventBatch batchEvent, IFollowable target)
        {
            // The event's work requests go into the caller's batch, not into a queue owned by this
            // class.
            workEventTarget.AddToWorkQueueMethod = batchEvent.AddWorkRequest;
            workEventTarget.Target = target;

            IPlayScreenService controllerService = (IPlayScreenService)screenService.Services.GetService(typeof(IPlayScreenService));
            Map map = controllerService.Map;

            workEventTarget.Map = map;
            IClusterManagerService clusterService = (IClusterManagerService)screenService.Services.GetService(typeof(IClusterManagerService));
            // The cluster service is optional; when the screen has none, the event keeps whatever
            // ClusterManagerService it already held.
            if (clusterService != null)
            {
                workEventTarget.ClusterManagerService = clusterService;
            }
            
            workEventTarget.AddToQueue();
        }

        public void TargetComplete(IBehaviorChild child)
        {
            // Copies field by field instead of assigning the reference, so UpdateDescription stays
            // a separate object from WorkDescription; the frustum is changed through its Matrix
            // rather than replaced.
            cameraService.UpdateDescription.View = cameraService.WorkDescription.View;
            cameraService.UpdateDescription.RightVector = cameraService.WorkDescription.RightVector;
            cameraService.UpdateDescription.Position = cameraService.WorkDescription.Position;
            cameraService.UpdateDescription.Projection = cameraService.WorkDescription.Projection;
            cameraService.UpdateDescription.BoundingFrustrum.Matrix = cameraService.WorkDescription.BoundingFrustrum.Matrix;
            cameraService.UpdateDescription.Target = cameraService.WorkDescription.Target;

            // Marks the container's update description as holding new values.
            cameraService.DescriptionContainer.UpdateChange = true;
        }
        
    }
}
