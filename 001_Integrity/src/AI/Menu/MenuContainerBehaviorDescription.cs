/*
 * Holds the settings for a menu container: a focus index, label and background containers for each
 * item, menu strings, arrow containers and a focus-change event. Copy takes them all from another
 * description.
 */
#region Using Statements
using System.Collections.Generic;
using Integrity.Work;
using Integrity.Audio;
using Integrity.Component;
#endregion

namespace Integrity.AI.Menu
{
    public class MenuContainerBehaviorDescription : BehaviorDescription
    {
        /// <summary>
        /// YNDialogBehavior reads index 0 as the yes choice and any other value as no.
        /// </summary>
        public int MenuInFocusIndex;
        public List<ComponentDescriptionContainer> TextDescriptions;
        public List<ComponentDescriptionContainer> BackgroundDescriptions;
        public WorkEvent ChangeFocusEvent;
        public List<string> MenuText;
        public ComponentDescriptionContainer UpArrowDescription;
        public ComponentDescriptionContainer DownArrowDescription;

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            MenuContainerBehaviorDescription dt = (MenuContainerBehaviorDescription)bd;
            MenuInFocusIndex = dt.MenuInFocusIndex;
            // Lists are assigned by reference, so both descriptions share the same list objects.
            TextDescriptions = dt.TextDescriptions;
            BackgroundDescriptions = dt.BackgroundDescriptions;
            ChangeFocusEvent = dt.ChangeFocusEvent;
            MenuText = dt.MenuText;
            UpArrowDescription = dt.UpArrowDescription;
            DownArrowDescription = dt.DownArrowDescription;
        }
    }
}
