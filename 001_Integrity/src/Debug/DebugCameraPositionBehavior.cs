/*
 * Shows the camera's position as an on-screen debug label. The constructor makes the label
 * component. Initialize sets its font, position and "Camera:" prefix from the description, and
 * AddChildren looks up the camera service and puts the label on the screen. Each Update then
 * rewrites the text from the camera's current position. Update reads the service fetched in
 * AddChildren, so AddChildren has to run before the first Update.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using System.Text;
using Microsoft.Xna.Framework.GamerServices;

using Integrity.AI;
using Integrity.Screen;
using Integrity.Component;
using Integrity.Camera;

namespace Integrity.Debug
{
    public class DebugCameraPositionBehavior : Behavior
    {
        StringComponent cameraString;
        ICameraService cameraService;

        DebugCameraPositionBehaviorDescription description
        { get { return (DebugCameraPositionBehaviorDescription)Description; } }

        public DebugCameraPositionBehavior()
        {
            cameraString = new StringComponent();
            Description = new DebugCameraPositionBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            StringDescription sd = new StringDescription();
            sd.Text = new StringBuilder();
            sd.Text.Append("Camera:  ");
            sd.FontName = description.FontName;
            sd.Position = description.ScreenPosition;
            cameraString.Initialize(sd);
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            cameraService = (ICameraService)screenService.Services.GetService(typeof(ICameraService));
            UpdateFlag = true;
            screenService.Add(cameraString);
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Remove(cameraString);
        }

        public override void Update()
        {
            base.Update();
            StringDescription sd = (StringDescription)cameraString.DescriptionContainer.UpdateDescription;
            // Setting Length to 0 empties the StringBuilder in place, so the text is rebuilt on
            // each pass rather than appended to.
            sd.Text.Length = 0;
            sd.Text.Append("Camera:  ");
            sd.Text.Append(cameraService.UpdateDescription.Position);
            // Marks the label's description as changed after the text edit.
            cameraString.DescriptionContainer.UpdateChange = true;
            UpdateFlag = true;
        }
    }
}
