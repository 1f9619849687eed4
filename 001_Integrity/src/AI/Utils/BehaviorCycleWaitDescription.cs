/*
 * Holds a behavior's cycle count, which defaults to 3, and copies it after the base fields when
 * one description is copied from another.
 */
namespace Integrity.AI.Utils
{
    public class BehaviorCycleWaitDescription : BehaviorDescription
    {
        #region Public Properties

        public int CycleCount = 3;

        #endregion

        #region Public Methods

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);

            // The cast throws InvalidCastException if bd is not a BehaviorCycleWaitDescription;
            // base.Copy has already run by then.
            BehaviorCycleWaitDescription bcd =
                (BehaviorCycleWaitDescription)bd;

            this.CycleCount = bcd.CycleCount; 
        }

        #endregion //Public Methods
    }
}
