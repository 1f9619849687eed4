/*
 * Carries a controller screen behavior's settings, the name of the next screen and the back
 * button's description container, which Copy takes over from another description after the base
 * fields.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using Integrity.AI;
using Integrity.Screen;
using Integrity.Utils;
using Integrity.Component;

namespace Integrity.Screen.Controller
{
    class ControllerScreenBehaviorDescription : BehaviorDescription
    {
        public string NextScreen;
        public ComponentDescriptionContainer BackButtonDescription;
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            ControllerScreenBehaviorDescription csbd = (ControllerScreenBehaviorDescription)bd;
            NextScreen = csbd.NextScreen;
            BackButtonDescription = csbd.BackButtonDescription;
        }
    }
}
