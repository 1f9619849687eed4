/*
 * Binds a detect state and an invoke state to a state-change callback and a behavior child. Equals
 * holds when all four match: the bytes by value, the delegate by target and method, and the child
 * by reference.
 */
using Integrity.AI;
namespace Integrity.Utils {
    public class StateEntityBinding {
        public byte DetectState;
        public byte InvokeState;
        public StateChange Delegate;
        public IBehaviorChild Child;

        public StateEntityBinding() {

        }


        public StateEntityBinding(byte ds, byte ins, StateChange d, IBehaviorChild child) {
            DetectState = ds;
            InvokeState = ins;
            Delegate = d;
            Child = child;
        }

        public override bool Equals(object obj) {
            StateEntityBinding compB = (StateEntityBinding)obj;
            return (compB.DetectState == DetectState
                        && compB.InvokeState == InvokeState
                            && compB.Delegate == Delegate
                                && compB.Child == Child);
        }
        public override int GetHashCode() {
            return base.GetHashCode();
        }

    }
}
