/*
 * Describes a load-item behavior: a list of behaviors to load, plus Serial and AddBehaviors flags
 * that both default to true. Copy replaces this description's list contents and flags with those
 * of another description.
 */
using System.Collections.Generic;
using Integrity.AI;

namespace Integrity.Cluster
{
    public class BehaviorLoadItemDescription : BehaviorDescription
    {
        public bool Serial = true;

        public List<Behavior> LoadBehaviors = new List<Behavior>();

        public bool AddBehaviors = true;

        #region Public Methods

        public BehaviorLoadItemDescription()
        {
        }

        /// <summary>
        /// Copies bd to this instance of BehaviorLoadItemDescription.
        /// </summary>
        /// <param name="bd"></param>
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);

            // Clearing first makes Copy replace the list rather than append to it. Because this
            // runs before the cast, a bd of another type leaves the list empty when the cast
            // throws.
            LoadBehaviors.Clear();

            BehaviorLoadItemDescription bld =
                (BehaviorLoadItemDescription)bd;

            Serial = bld.Serial;

            foreach (Behavior b in bld.LoadBehaviors)
            {
                LoadBehaviors.Add(b);
            }

            AddBehaviors = bld.AddBehaviors;
        }

        #endregion //Public Methods
    }
}
