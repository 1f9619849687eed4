/*
 * Holds three copies of one component description. There is a work copy, plus an update copy and a
 * draw copy that live in a two-slot array and trade places when DescriptionSwap flips the indices.
 * Initialize copies one source into all three, and Dispose releases whichever are set.
 */
using System;

namespace Integrity.Component
{
    public class ComponentDescriptionContainer : IDisposable
    {
        private IntegrityDescription[] Descriptions;
        private int updateIndex;
        /// <summary>
        /// Update starts in slot 0 and draw in slot 1; each swap exchanges them, so the copy just
        /// written as update becomes the one read for drawing.
        /// </summary>
        private int drawIndex = 1;

        public bool UpdateChange;

        public IntegrityDescription WorkDescription;
        public IntegrityDescription UpdateDescription
        {
            get { return Descriptions[updateIndex]; }
            set { Descriptions[updateIndex] = value; }
        }
        public IntegrityDescription DrawDescription 
        {
            get { return Descriptions[drawIndex]; }
            set { Descriptions[drawIndex] = value; }
        }
        
        public ComponentDescriptionContainer()
        {
            Descriptions = new IntegrityDescription[2];
        }
        
        public void Dispose()
        {
            if (WorkDescription != null)
            {
                WorkDescription.Dispose();
            }
            if (UpdateDescription != null)
            {
                UpdateDescription.Dispose();
            }
            if (DrawDescription != null)
            {
                DrawDescription.Dispose();
            }
        }

        public void Initialize(IntegrityDescription id)
        {
            // All three must be assigned before this call, since the constructor leaves them null;
            // ImageComponent assigns them in its own constructor.
            WorkDescription.Copy(id);
            UpdateDescription.Copy(id);
            DrawDescription.Copy(id);
        }

        public void DescriptionSwap()
        {
            int swap;
            swap = updateIndex;
            updateIndex = drawIndex;
            drawIndex = swap;
        }
    }
}
