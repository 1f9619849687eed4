/*
 * Waits a configured number of update cycles and then completes. AddChildren resets the counter
 * and asks for updates, and each Update counts one cycle.
 */
namespace Integrity.AI.Utils
{
    using Integrity.Screen;

    public class BehaviorCycleWait : Behavior
    {
        private int cycleCount;

        public BehaviorCycleWait()
        {
            base.Description = new BehaviorCycleWaitDescription();
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            this.cycleCount = 0;
            base.UpdateFlag = true;
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            this.cycleCount = int.MinValue;
            base.UpdateFlag = false;
        }

        public override void Update()
        {
            base.Update();
            this.cycleCount++;
            // With CycleCount 3, the first two updates count 1 and 2 and ask for another cycle,
            // and the third counts 3 and completes. A CycleCount of 1 or less completes on the
            // first update.
            if (this.cycleCount >= this.description.CycleCount)
            {
                base.Complete();
                // Parking the counter at int.MinValue keeps any later Update far from the
                // threshold until AddChildren resets it to 0.
                this.cycleCount = int.MinValue;
            }
            else
            {
                base.UpdateFlag = true;
            }
        }

        private BehaviorCycleWaitDescription description
        {
            get
            {
                return (BehaviorCycleWaitDescription) base.Description;
            }
        }
    }
}
