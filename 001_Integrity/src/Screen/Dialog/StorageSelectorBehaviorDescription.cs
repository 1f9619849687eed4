using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Integrity.AI;
using Integrity.Component;
using Integrity.Input;
using Integrity.Utils;
using Integrity.Work;
using Integrity.Screen;

namespace Integrity.Screen.Dialog
{
    /// <summary>
    /// The description object contains the information for which device was  chosen
    /// and the next screen to go to when the behavior has decided it's time to move on.
    /// </summary>
    public class StorageSelectorBehaviorDescription : BehaviorDescription
    {
        /// <summary>
        /// The name of the screen factory to go to once a device is chosen.
        /// </summary>
        public string NextScreen;

        /// <summary>
        /// The previous screen to return back to in case of a selection error.
        /// </summary>
        public Screen PrevScreen;

        /// <summary>
        /// The screen is copied by reference, not cloned.
        /// </summary>
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);

            StorageSelectorBehaviorDescription sbbd = (StorageSelectorBehaviorDescription)bd;
            NextScreen = sbbd.NextScreen;
            // This assumes bd is a StorageSelectorBehaviorDescription; any other type fails the
            // cast.
            PrevScreen = sbbd.PrevScreen;
        }
    }
}
