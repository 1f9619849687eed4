/*
 * Describes an unlock-dialog behavior by the name of the screen to open next; Copy takes that name
 * from another description of the same type, and its cast throws for any other type.
 */
using Integrity.AI;
using Integrity.Component;
using Integrity.Audio;
namespace Integrity.Screen.Dialog
{
    public class UnlockDialogBehaviorDescription : BehaviorDescription
    {
        public string NextScreen;
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            UnlockDialogBehaviorDescription behaviorDescription = (UnlockDialogBehaviorDescription)bd;
            NextScreen = behaviorDescription.NextScreen;
        }
    }
}
