/*
 * Holds the start button image's component description for the title screen behavior. Copy assigns
 * the source's container to this one after the base copy.
 */
using Integrity.AI;
using Integrity.Component;

namespace Integrity.Screen.Title
{
    public class TitleScreenBehaviorDescription : BehaviorDescription
    {
        public ComponentDescriptionContainer StartButtonImageDescription;

        #region Public Methods

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);

            TitleScreenBehaviorDescription tsbd =
                (TitleScreenBehaviorDescription)bd;

            StartButtonImageDescription = tsbd.StartButtonImageDescription;
        }

        #endregion
    }
}
