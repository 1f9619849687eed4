/*
 * Describes a debug display of the camera position: where on screen it goes, (10, 10) by default,
 * and which font it uses. Copy takes both over after the base fields.
 */
using System;
using Microsoft.Xna.Framework;
using Integrity.AI;

namespace Integrity.Debug
{
    public class DebugCameraPositionBehaviorDescription : BehaviorDescription
    {
        public Vector2 ScreenPosition = new Vector2(10, 10);
        public String FontName = "Fonts/Font14";

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            DebugCameraPositionBehaviorDescription dcpbd = (DebugCameraPositionBehaviorDescription)bd;
            ScreenPosition = dcpbd.ScreenPosition;
            FontName = dcpbd.FontName;
        }
    }
}
