/*
 * Places a terrain and four lists of child behaviors on a screen, keeps a set of the children
 * still alive, and uses a repeating sleep event to check how far the camera is from the cluster's
 * center. When the camera drifts beyond range, or a removal is requested, each child is asked to
 * remove itself. When the live set becomes empty, the cluster completes and removes itself from
 * its screen. Removing the children from a screen unregisters them and reports the unload to the
 * cluster manager service. AddChildren must run before the first sleep completion because it
 * fetches the camera and cluster manager services that the range check and RemoveChildren use.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Integrity.Work;
using Integrity.Sleep;
using Integrity.Screen;
using Integrity.Utils;
using Integrity.AI;
using Integrity.Tree;
using Integrity.Stone;
using Integrity.Component;
using Integrity.Camera;

namespace Integrity.Cluster
{
    /// <summary>
    /// Plain holder for loading-related objects; no code in this file reads or writes these fields.
    /// </summary>
    public class ClusterLoadType
    {
        public BehaviorLoadItemDescription LoadGroupDescription;
        public BehaviorLoadItem LoadGroupItem;
        public IFactory LoadFactory;
        public List<Behavior> LoadBehaviors;
        public LoadBehaviorDescription LoadDescription;
        public GetLoadCount GetLoadCount;
    }

    public class ClusterBehavior : Behavior
    {
        private ClusterBehaviorDescription description
        {
            get { return (ClusterBehaviorDescription)this.Description; }
        }

        // Maintains the behaviors still alive that are children of this behavior
        private Dictionary<IBehaviorChild, IBehaviorChild> childBehaviors = new Dictionary<IBehaviorChild, IBehaviorChild>();

        /// <summary>
        /// One event instance is reused: it is registered once in the constructor and re-added to
        /// the sleep service after each in-range check.
        /// </summary>
        private WorkEventSleep sleepEvent;
        /// <summary>
        /// The delegates are created once so Register and UnRegister always receive the same
        /// instance for a given child.
        /// </summary>
        private StateChange sleepEventComplete;
        private IClusterManagerService clusterManagerService;
        /// <summary>
        /// Shared by every child, so any child's completion goes through the same bookkeeping in
        /// BehaviorComplete.
        /// </summary>
        private StateChange behaviorComplete;
        private ICameraService cameraService;

        public ClusterBehavior()
        {
            this.sleepEventComplete = new StateChange(SleepEventComplete);

            // We see if the camera has drifted out of range while we wait.
            this.sleepEvent = new WorkEventSleep();
            this.sleepEvent.SleepTime = 1;
            Register(this.sleepEvent, this.sleepEventComplete);

            this.behaviorComplete = new StateChange(BehaviorComplete);

            this.Description = new ClusterBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);

            // Clearing matters because AddChildren uses Dictionary.Add, which throws if a behavior
            // left over from an earlier use is added again.
            childBehaviors.Clear();
        }

        public override void AddChildren(Integrity.Screen.IScreenService screenService)
        {
            base.AddChildren(screenService);

            // We need this so we can check the distance from the camera to the behaviors.
            this.cameraService = (ICameraService)screenService.Services.GetService(typeof(ICameraService));
            this.clusterManagerService = (IClusterManagerService)screenService.Services.GetService(typeof(IClusterManagerService));

            // We add the terrain to the screen.
            screenService.Add(description.Terrain);

            // FirstBehaviors
            foreach (Behavior behavior in description.FirstBehaviors)
            {
                Register(behavior, behaviorComplete);
                screenService.Add(behavior);
                // Dictionary.Add throws if the same behavior appears twice across the four lists,
                // so each behavior must be listed only once.
                childBehaviors.Add(behavior, behavior);
            }

            // TreeBehaviors
            foreach (TreeBehavior behavior in description.TreeBehaviors)
            {
                Register(behavior, behaviorComplete);
                screenService.Add(behavior);
                childBehaviors.Add(behavior, behavior);
            }

            // StoneBehaviors
            foreach (StoneBehavior behavior in description.StoneBehaviors)
            {
                Register(behavior, behaviorComplete);
                screenService.Add(behavior);
                childBehaviors.Add(behavior, behavior);
            }
            // LastBehaviors
            foreach (Behavior behavior in description.LastBehaviors)
            {
                Register(behavior, behaviorComplete);
                screenService.Add(behavior);
                childBehaviors.Add(behavior, behavior);
            }

            // Set the first event to be notified when the camera is moved away.
            // If we move too far away, we shut down.
            Sleep.ISleepService sleepService = (ISleepService)ScreenManager.Instance.GlobalScreen.Services.GetService(typeof(ISleepService));
            sleepService.AddSleepEvent(this.sleepEvent);
        }

        public override void RemoveChildren(Integrity.Screen.IScreenService screenService)
        {
            base.RemoveChildren(screenService);

            screenService.Remove(description.Terrain);

            // FirstBehaviors
            foreach (Behavior behavior in description.FirstBehaviors)
            {
                screenService.Remove(behavior);
                UnRegister(behavior, behaviorComplete);
            }
            // TreeBehaviors
            foreach (TreeBehavior behavior in description.TreeBehaviors)
            {
                screenService.Remove(behavior);
                UnRegister(behavior, behaviorComplete);
            }
            // StoneBehaviors
            foreach (StoneBehavior behavior in description.StoneBehaviors)
            {
                screenService.Remove(behavior);
                UnRegister(behavior, behaviorComplete);
            }
            // LastBehaviors
            foreach (Behavior behavior in description.LastBehaviors)
            {
                screenService.Remove(behavior);
                UnRegister(behavior, behaviorComplete);
            }

            // The cluster manager is told only after the terrain and all four lists are off the
            // screen and unregistered.
            clusterManagerService.ClusterUnLoaded(description.ClusterId, this);
        }

        /// <summary>
        /// Y is zeroed on both points, so only horizontal separation counts. A camera high above
        /// the center measures as 0 and stays in range. The test is strictly greater than 120, so a
        /// distance of exactly 120 keeps the cluster alive.
        /// </summary>
        private void SleepEventComplete(IBehaviorChild child)
        {
            Vector3 camera = cameraService.DrawDescription.Position;
            camera.Y = 0;
            Vector3 center = description.Center;
            center.Y = 0;
            float distance = GeometryHelper.Distance(ref camera, ref center);
            if (distance > 120)
            {
                CameraOutOfRange();
            }
            else
            {
                // We ask the sleep service to call this behavior when the sleep is up.
                Sleep.ISleepService sleepService = (ISleepService)ScreenManager.Instance.GlobalScreen.Services.GetService(typeof(ISleepService));
                // Re-arming happens only on this branch; once the camera is out of range the event
                // is not re-added and polling stops.
                sleepService.AddSleepEvent(this.sleepEvent);
            }
        }

        /// <summary>
        /// With no live children the cluster completes at once. Otherwise it only requests removal,
        /// and completion waits for BehaviorComplete to see the last child finish. It iterates the
        /// description lists, not the live set, so children that have already finished also receive
        /// RemoveRequest.
        /// </summary>
        private void CameraOutOfRange()
        {
            if (childBehaviors.Count == 0)
            {
                Complete();
                this.screenService.Remove(this);
            }
            else
            {
                // First
                foreach (Behavior behavior in description.FirstBehaviors)
                {
                    behavior.RemoveRequest();
                }
                // TreeBehaviors
                foreach (TreeBehavior behavior in description.TreeBehaviors)
                {
                    behavior.RemoveRequest();
                }
                // StoneBehaviors
                foreach (StoneBehavior behavior in description.StoneBehaviors)
                {
                    behavior.RemoveRequest();
                }
                // LastBehaviors
                foreach (Behavior behavior in description.LastBehaviors)
                {
                    behavior.RemoveRequest();
                }
            }
        }

        /// <summary>
        /// A removal request from outside follows the same shutdown path as the camera leaving
        /// range.
        /// </summary>
        public override void RemoveRequest()
        {
            base.RemoveRequest();
            CameraOutOfRange();
        }

        /// <summary>
        /// Each finished child is unregistered and dropped from the live set; the last one to
        /// finish triggers Complete and removal from the screen. Dictionary.Remove simply returns
        /// false for a child that is not in the set.
        /// </summary>
        private void BehaviorComplete(IBehaviorChild child)
        {
            Behavior behavior = (Behavior)child;
            UnRegister(child, behaviorComplete);
            this.childBehaviors.Remove(child);
            if (childBehaviors.Count == 0)
            {
                Complete();
                this.screenService.Remove(this);
            }
        }
    }
}
