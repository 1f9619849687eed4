using System;
namespace Integrity.Utils {
    /// <summary>
    /// This class defines a state for an object.  This class is to be used in all
    /// cases where an object has a State defined for it.
    /// </summary>
    public class StateEntity {
        /// <summary>
        /// A single shared instance whose State is publicly settable, so changing it affects every
        /// user.
        /// </summary>
        public static StateEntity NullState = new StateEntity();
        #region Variables
        public Byte State {
            get;
            set;
        }

        #endregion
        #region Constructors
        public StateEntity() {
            State = 0;
        }
        #endregion
        #region Equals Methods
        public override int GetHashCode() {
            // The hash is the state byte, 0 to 255, consistent with Equals.
            return State;
        }
        /// <summary>
        /// obj must be a non-null StateEntity.
        /// </summary>
        public override bool Equals(object obj) {
            return State == ((StateEntity)obj).State;
        }
        #endregion
    }
}
