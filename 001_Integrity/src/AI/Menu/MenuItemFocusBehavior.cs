/*
 * Animates a menu item into its focused look by running three interpolations side by side: the
 * text moves to a target position, and the text and background image colors fade to target colors.
 * Initialize starts each event from the values currently in the work descriptions. Each completion
 * callback copies the work description's color and position into the update description, marks the
 * container changed, and either queues its event again or calls AreWeDone. The behavior reports
 * COMPLETE_STATE only once all three targets have been reached.
 */
using System;
using Integrity.Input;
using Integrity.Utils;
using Integrity.AI;
using Integrity.Work;
using Integrity.Screen;
using Microsoft.Xna.Framework;

namespace Integrity.AI.Menu
{
    public class MenuItemFocusBehavior : Behavior
    {
        /// <summary>
        /// The cast throws InvalidCastException if Description holds any other description type.
        /// </summary>
        private MenuItemFocusBehaviorDescription behaviorDescription
        {
            get
            {
                return (MenuItemFocusBehaviorDescription)Description;
            }
        }
        private StateChange textMoveComplete;
        private Integrity.Work.WorkEventInterpolateV2 textMoveEvent;
        private StateChange imageColorChangeComplete;
        private Integrity.Work.WorkEventInterpolateV4 imageColorChangeEvent;
        private StateChange textColorChangeComplete;
        private Integrity.Work.WorkEventInterpolateV4 textColorChangeEvent;

        public MenuItemFocusBehavior()
            :base()
        {
            // Each event is registered with its own completion callback. All three last 2,000,000
            // ticks (0.2 seconds) and are queued through Worker.AddNormal.
            textMoveComplete = new StateChange(TextMoveComplete);
            textMoveEvent = new WorkEventInterpolateV2();
            textMoveEvent.Parent = this;
            textMoveEvent.AddToWorkQueueMethod = Worker.AddNormal;
            textMoveEvent.Duration = new TimeSpan(2000000);

            Register(textMoveEvent, textMoveComplete);

            imageColorChangeComplete = new StateChange(ImageColorChangeComplete);
            imageColorChangeEvent = new WorkEventInterpolateV4();
            imageColorChangeEvent.Parent = this;
            imageColorChangeEvent.AddToWorkQueueMethod = Worker.AddNormal;
            imageColorChangeEvent.Duration = new TimeSpan(2000000);

            Register(imageColorChangeEvent, imageColorChangeComplete);

            textColorChangeComplete = new StateChange(TextColorChangeComplete);
            textColorChangeEvent = new WorkEventInterpolateV4();
            textColorChangeEvent.Parent = this;
            textColorChangeEvent.AddToWorkQueueMethod = Worker.AddNormal;
            textColorChangeEvent.Duration = new TimeSpan(2000000);

            Register(textColorChangeEvent, textColorChangeComplete);

            // This is a default until Initialize supplies the real description.
            Description = new MenuItemFocusBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            
            // The text container's WorkDescription must be a StringDescription, or this cast
            // throws.
            var textDescription = (Component.StringDescription)behaviorDescription.TextDescriptionContainer.WorkDescription;

            // The start value is the text's current position, so refocusing mid-animation
            // continues from wherever the text is. StartTime and GameTime both start at the
            // current update time.
            textMoveEvent.StartValue = textDescription.Position;
            textMoveEvent.EndValue = behaviorDescription.TextPosition;
            textMoveEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
            textMoveEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
            textMoveEvent.SetNewValue = textDescription.SetPosition;
            textMoveEvent.AddToQueue();

            // Colors are interpolated as Vector4 because the event works on four-component
            // vectors. They are turned back into Color when the completion callbacks compare them.
            textColorChangeEvent.StartValue = textDescription.Color.ToVector4();
            textColorChangeEvent.EndValue = behaviorDescription.TextColor.ToVector4();
            textColorChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
            textColorChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
            textColorChangeEvent.SetNewValue = textDescription.SetColor;
            textColorChangeEvent.AddToQueue();

            // The background container's WorkDescription must be an ImageDescription.
            var imageDescription = (Component.ImageDescription)behaviorDescription.BackgroundDescriptionContainer.WorkDescription;

            imageColorChangeEvent.StartValue = imageDescription.Color.ToVector4();
            imageColorChangeEvent.EndValue = behaviorDescription.ImageColor.ToVector4();
            imageColorChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
            imageColorChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
            imageColorChangeEvent.SetNewValue = imageDescription.SetColor;
            imageColorChangeEvent.AddToQueue();
        }

        /// <summary>
        /// Runs when the move event finishes a step. Color is copied too, so the update description
        /// matches the work description whichever callback runs last.
        /// </summary>
        private void TextMoveComplete(IBehaviorChild child)
        {
            var container = behaviorDescription.TextDescriptionContainer;
            var ud = (Component.StringDescription)container.UpdateDescription;
            var wd = (Component.StringDescription)container.WorkDescription;
            ud.Position = wd.Position;
            ud.Color = wd.Color;
            container.UpdateChange = true;
            // This is an exact Vector2 comparison, so the move counts as done only when the
            // position lands exactly on EndValue.
            if (!ud.Position.Equals(textMoveEvent.EndValue))
            {
                textMoveEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                textMoveEvent.AddToQueue();
            }
            else
            {
                AreWeDone();
            }
        }

        private void ImageColorChangeComplete(IBehaviorChild child)
        {
            var container = behaviorDescription.BackgroundDescriptionContainer;
            var ud = (Component.ImageDescription)container.UpdateDescription;
            var wd = (Component.ImageDescription)container.WorkDescription;
            ud.Color = wd.Color;
            ud.Position = wd.Position;
            container.UpdateChange = true;
            // The comparison is made in Color, at byte precision per channel, not between the raw
            // Vector4 values.
            Color endColor = new Color(imageColorChangeEvent.EndValue);
            if (!ud.Color.Equals(endColor))
            {
                imageColorChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                imageColorChangeEvent.AddToQueue();
            }
            else
            {
                AreWeDone();
            }
        }

        private void TextColorChangeComplete(IBehaviorChild child)
        {
            // The text container is shared with TextMoveComplete, so position is copied here as
            // well as color.
            var container = behaviorDescription.TextDescriptionContainer;
            var ud = (Component.StringDescription)container.UpdateDescription;
            var wd = (Component.StringDescription)container.WorkDescription;
            ud.Color = wd.Color;
            ud.Position = wd.Position;
            container.UpdateChange = true;
            Color endColor = new Color(textColorChangeEvent.EndValue);
            if (!ud.Color.Equals(endColor))
            {
                textColorChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                textColorChangeEvent.AddToQueue();
            }
            else
            {
                AreWeDone();
            }
        }

        /// <summary>
        /// Each callback calls this once its own target is reached, but only the call that finds
        /// all three targets met marks the behavior complete. The check reads the work
        /// descriptions, not the update descriptions.
        /// </summary>
        private void AreWeDone()
        {
            var container = behaviorDescription.TextDescriptionContainer;
            var wd = (Component.StringDescription)container.WorkDescription;
            var imageDescriptionContainer = behaviorDescription.BackgroundDescriptionContainer;
            var imageDescription = (Component.ImageDescription)imageDescriptionContainer.WorkDescription;
            if (wd.Position.Equals(textMoveEvent.EndValue) &&
                imageDescription.Color.Equals(new Color(imageColorChangeEvent.EndValue)) &&
                wd.Color.Equals(new Color(textColorChangeEvent.EndValue)))
            {
                StateEntity.State = BehaviorState.COMPLETE_STATE;
                // Sets the parent's update flag so the parent notices the completed state.
                Parent.UpdateFlag = true;
            }
        }
    }
}
