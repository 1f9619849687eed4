/*
 * Runs the behaviors listed in its description either all at once or one after another, optionally
 * adding them to the screen, and reports completion once they have all finished. Initialize
 * registers the completion callback on the first behavior or on every behavior, and AddChildren
 * adds the same set to the screen. BehaviorComplete then advances the serial chain or checks the
 * parallel set, and Done unregisters everything, sets COMPLETE_STATE and flags the parent for
 * update.
 */
using System;
using System.Linq;
using Integrity.AI;
using Integrity.Screen;
using Integrity.Utils;

namespace Integrity.Cluster
{
    public class BehaviorLoadItem : Behavior
    {
        /// <summary>
        /// Delegate made once in the constructor, so every Register and the matching UnRegister in
        /// Done use the same callback.
        /// </summary>
        private StateChange     behaviorComplete;
        
        /// <summary>
        /// In serial mode, the index into LoadBehaviors of the behavior now running; Initialize
        /// resets it to 0.
        /// </summary>
        private int             serialCount;

        private BehaviorLoadItemDescription description 
        { 
            get 
            {
                return (BehaviorLoadItemDescription)Description;
            } 
        }

        public BehaviorLoadItem()
        {
            behaviorComplete = BehaviorComplete;
            Description = new BehaviorLoadItemDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            serialCount = 0;

            if (!description.Serial)
            {
                foreach (Behavior behav in description.LoadBehaviors)
                {
                    Register(behav, behaviorComplete);
                }
            }
            else
            {
                // Serial mode starts only the first behavior; First throws
                // InvalidOperationException when LoadBehaviors is empty.
                Behavior behav = description.LoadBehaviors.First();
                Register(behav, behaviorComplete);
            }
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);

            if (description.AddBehaviors)
            {
                if (!description.Serial)
                {
                    foreach (Behavior behav in description.LoadBehaviors)
                    {
                        screenService.Add(behav);
                    }
                }
                else
                {
                    Behavior behav = description.LoadBehaviors.ElementAt(0);
                    screenService.Add(behav);
                }
            }
        }

        private void BehaviorComplete(IBehaviorChild child)
        {
            if (description.Serial)
            {
                serialCount++;
                // With three behaviors, completions raise serialCount to 1 and then 2, starting
                // the second and third; the third completion makes it 3, so Done runs.
                if (serialCount < description.LoadBehaviors.Count())
                {
                    Behavior behav = description.LoadBehaviors.ElementAt(serialCount);
                    Register(behav, behaviorComplete);
                    if (description.AddBehaviors)
                    {
                        screenService.Add(behav);
                    }
                }
                else
                {
                    Done();
                }
            }
            else
            {
                // Parallel mode finishes only when every listed behavior reports IDLE_STATE at the
                // moment one of them completes.
                int completeCount = 0;
                foreach (Behavior behav in description.LoadBehaviors)
                {
                    if (behav.StateEntity.State == BehaviorState.IDLE_STATE)
                    {
                        completeCount++;
                    }
                }
                if (description.LoadBehaviors.Count() == completeCount)
                {
                    Done();
                }
            }
        }

        private void Done()
        {
            foreach (Behavior behav in description.LoadBehaviors)
            {
                UnRegister(behav, behaviorComplete);
            }
            StateEntity.State = BehaviorState.COMPLETE_STATE;
            Parent.UpdateFlag = true;
        }

    }
}
