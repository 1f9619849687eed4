/*
 * Dialog behavior settings naming the next screen; Copy takes that name from another description
 * of the same type.
 */
using Integrity.AI;

namespace Integrity.Screen.Dialog
{
    public class SignInDialogBehaviorDescription : BehaviorDescription
    {
        public string NextScreen;

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            SignInDialogBehaviorDescription dbd = (SignInDialogBehaviorDescription)bd;
            NextScreen = dbd.NextScreen;
        }
    }
}
