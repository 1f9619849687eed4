/*
 * Runs one update step for a set of behaviors. Add and Remove only queue requests. Execute applies
 * them, keeping the behavior list sorted by UpdateOrder, then calls Update on every behavior whose
 * UpdateFlag is set, and finally refreshes the draw batch's visibility. Queued requests are pooled
 * objects, handed back to their factory once applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integrity.Utils;
using LibNoise.Xna;
using Integrity.Work;
using Integrity.AI;
using Integrity.Screen;
using Integrity.Component;

namespace Integrity.Work
{
    public class WorkEventUpdate : WorkEvent, IDisposable
    {
        private class AddRemoveComponent
        {
            public bool AddFlag;
            public IntegrityComponent IC;
        }

        private class AddRemoveComponentFactory : Factory<AddRemoveComponent>
        {
            public AddRemoveComponentFactory() : base(100)
            {
                PopulateCache();
            }
            protected override AddRemoveComponent Create()
            {
                return new AddRemoveComponent();
            }

            /// <summary>
            /// The reference is cleared after the record is returned, so a pooled record does not
            /// keep holding the component.
            /// </summary>
            public override void Free(AddRemoveComponent ic)
            {
                base.Free(ic);
                ic.IC = null;
            }
        }

        private class AddRemoveBehavior
        {
            public bool AddFlag;
            public Behavior B;
        }

        private class AddRemoveBehaviorFactory : Factory<AddRemoveBehavior>
        {
            public AddRemoveBehaviorFactory() : base(100)
            {
                PopulateCache();
            }
            protected override AddRemoveBehavior Create()
            {
                return new AddRemoveBehavior();
            }
            public override void Free(AddRemoveBehavior b)
            {
                base.Free(b);
                b.B = null;
            }
        }
        public DrawBatch DrawBatch;
        public IScreenService ScreenService;

        List<Behavior> behaviors;
        AddRemoveBehaviorFactory arbFactory;
        List<AddRemoveBehavior> arBehaviorList;
        List<AddRemoveBehavior> swapARBehaviorList;
 
        public WorkEventUpdate() : base()
        {
            behaviors = new List<Behavior>();
            arbFactory = new AddRemoveBehaviorFactory();
            arBehaviorList = new List<AddRemoveBehavior>();
            swapARBehaviorList = new List<AddRemoveBehavior>();
        }

        public override void Dispose()
        {
            base.Dispose();
            behaviors = null;
            arBehaviorList = null;
            swapARBehaviorList = null;
        }

        public override void Execute(Yield y)
        {
            //swap the lists
            List<AddRemoveBehavior> temp = swapARBehaviorList;
            // Swapping the two lists means any Add or Remove made while the queue is being
            // applied, for example from AddChildren or RemoveChildren, goes into the other list
            // and is applied on the next Execute instead of changing the list being walked.
            swapARBehaviorList = arBehaviorList;
            arBehaviorList = temp;
            //update registers
            foreach (AddRemoveBehavior arb in swapARBehaviorList)
            {
                // Requests are applied in queue order, so adding a behavior and then removing it
                // within one step leaves it removed.
                if (arb.AddFlag)
                {
                    AddToSortedBehaviorList(arb.B);
                    //AR children
                    arb.B.AddChildren(ScreenService);
                }
                else
                {
                    //AR children; frist so they get removed from the correct lists.
                    arb.B.RemoveChildren(ScreenService);
                    //remove from list
                    behaviors.Remove(arb.B);
                }
                arbFactory.Free(arb);
            }
            swapARBehaviorList.Clear();

            //do behavior behavior
            foreach (Behavior b in behaviors)
            {
                if (b.UpdateFlag)
                {
                    // The flag is cleared before Update, so a behavior that sets it again, from
                    // Update itself or from a callback, is updated on a later step; otherwise it
                    // is skipped.
                    b.UpdateFlag = false;
                    b.Update();
                }
            }
           // do visibility for batch
            DrawBatch.UpdateCheck();
            DrawBatch.UpdateVisibility();
            base.Execute(y);
        }

        public void Add(Behavior b)
        {
            AddRemoveBehavior arb = arbFactory.New();
            arb.AddFlag = true;
            arb.B = b;
            arBehaviorList.Add(arb);
        }
        public void Remove(Behavior b)
        {
            AddRemoveBehavior arb = arbFactory.New();
            arb.AddFlag = false;
            arb.B = b;
            arBehaviorList.Add(arb);
        }
        /// <summary>
        /// Binary search over behaviors by UpdateOrder, inserting at the index found. With orders
        /// [1, 3, 5] and a new order of 4: m = 1 moves a to 2, then m = 2 moves c to 2, a equals c,
        /// so the behavior is inserted at 2, giving [1, 3, 4, 5]. An equal order stops the search
        /// at that element and inserts before it; an empty list inserts at 0.
        /// </summary>
        private void AddToSortedBehaviorList(Behavior b)
        {
            bool found = false;
            int a = 0;
            int c = behaviors.Count;
            int m = 0;
            if (c > 0)
            {
                while (!found)
                {
                    m = (a + c) / 2;
                    int comparison = b.UpdateOrder - behaviors[m].UpdateOrder; ;
                    if (comparison > 0)
                    {
                        a = m + 1;
                    }
                    else if (comparison < 0)
                    {
                        c = m;
                    }
                    else if (comparison == 0)
                    {
                        found = true;
                    }
                    if (a == c)
                    {
                        m = a;
                        found = true;
                    }
                    else if (a > c)
                    {
                        m = a;
                        found = true;
                    }
                }
            }

            
            behaviors.Insert(m, b);
        }
    }
}
