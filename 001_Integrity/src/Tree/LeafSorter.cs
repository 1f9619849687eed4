/*
 * Keeps tree leaf components in draw order by running a leaf sort work event over and over on the
 * below-normal worker queue. Add and remove requests are buffered in pooled records and applied
 * only when a sort pass completes. In this code the shared leaves list, which the event also
 * holds, changes only between passes. After a pass that reports a change, every leaf set is put
 * back on the screen with a new draw order; the buffered requests are then applied and the next
 * pass is queued. AddChildren also publishes this object as the screen's leaf sorter service.
 */
using System.Collections.Generic;
using Integrity.Camera;
using Integrity.Component;
using Integrity.Screen;
using Integrity.Utils;
using Integrity.Work;
using Microsoft.Xna.Framework;

namespace Integrity.Tree
{
    public class LeafSorter : AI.Behavior, ILeafSorterService
    {
        /// <summary>
        /// Pooled record of one pending request, where AddFlag is true to add the leaves and false
        /// to remove them.
        /// </summary>
        class AddRemoveLeaves
        {
            public bool AddFlag;
            public TreeLeaves Leaves;
        }

        class AddRemoveFactory : Factory<AddRemoveLeaves>
        {
            protected override AddRemoveLeaves Create()
            {
                return new AddRemoveLeaves();
            }
        }

        List<AddRemoveLeaves> addRemoveList;
        List<TreeLeaves> leaves;
        StateChange leafSortComplete;
        WorkEventLeafSort leafSortEvent;
        AddRemoveFactory addRemoveFactory;

        public LeafSorter()
            : base()
        {
            this.leaves = new List<TreeLeaves>();
            this.addRemoveList = new List<AddRemoveLeaves>();
            this.addRemoveFactory = new AddRemoveFactory();
            this.leafSortComplete = new StateChange(this.LeafSortComplete);
            this.leafSortEvent = new WorkEventLeafSort();
            this.leafSortEvent.AddToWorkQueueMethod = Worker.AddBelowNormal;
            this.leafSortEvent.Parent = this;
            this.leafSortEvent.Leaves = this.leaves;
            this.Register(this.leafSortEvent, this.leafSortComplete);
            this.UpdateOrder = 10;
            this.Description = new AI.BehaviorDescription();
        }

        public override void Initialize(AI.BehaviorDescription bd)
        {
            base.Initialize(bd);
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);

            screenService.Services.AddService(typeof(ILeafSorterService), this);
            this.leafSortEvent.CameraService = (ICameraService)screenService.Services.GetService(typeof(ICameraService));
            this.leafSortEvent.AddToQueue();
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Services.RemoveService(typeof(ILeafSorterService));
        }

        public void AddTreeLeaves(TreeLeaves leaves)
        {
            AddRemoveLeaves arl = this.addRemoveFactory.New();
            arl.AddFlag = true;
            arl.Leaves = leaves;
            this.addRemoveList.Add(arl);
        }

        public void RemoveTreeLeaves(TreeLeaves leaves)
        {
            AddRemoveLeaves arl = this.addRemoveFactory.New();
            arl.AddFlag = false;
            arl.Leaves = leaves;
            this.addRemoveList.Add(arl);
        }

        void LeafSortComplete(AI.IBehaviorChild child)
        {
            if (this.leafSortEvent.Changed)
            {
                // Each leaf set is removed and added again so the screen uses its new draw order.
                // Orders start at 100000 and rise by one in list order, so three leaf sets get
                // 100000, 100001 and 100002.
                foreach (TreeLeaves leaves in this.leaves)
                {
                    ScreenManager.Instance.UpdateScreen.Remove(leaves);
                }

                int i = 100000;
                foreach (TreeLeaves leaves in this.leaves)
                {
                    leaves.DrawOrder = i;
                    ScreenManager.Instance.UpdateScreen.Add(leaves);
                    ++i;
                }
            }

            foreach (AddRemoveLeaves arl in this.addRemoveList)
            {
                if (arl.AddFlag)
                {
                    this.leaves.Add(arl.Leaves);
                }
                else
                {
                    // Removed leaves are also taken off the screen. Added leaves are not placed on
                    // the screen here; they reach it only after a later pass reports a change.
                    this.leaves.Remove(arl.Leaves);
                    ScreenManager.Instance.UpdateScreen.Remove(arl.Leaves);
                }
            }

            this.leafSortEvent.AddToQueue();
            // The records go back to the factory pool before the list is cleared, so later add and
            // remove calls can reuse them.
            this.addRemoveFactory.FreeListItems(this.addRemoveList);
            this.addRemoveList.Clear();
        }
    }
}
