/*
 * Base for engine components: each instance gets a sequential id, owns a description container
 * that Initialize fills and Dispose releases, and reaches the game through the screen manager
 * singleton. The screen hooks let a component dispose itself on removal, and Update clears the
 * container's change flag on each pass.
 */
using System;
using Microsoft.Xna.Framework;
using Integrity.Screen;

namespace Integrity.Component
{
    public abstract class IntegrityComponent : IDisposable
    {
        /// <summary>
        /// Shared by every subclass, so ids run in construction order across all component types:
        /// the first component gets 0, the next 1.
        /// </summary>
        private static int count;
        private int id;
        private ComponentDescriptionContainer descriptionContainer;
        public bool DisposeOnScreenRemove;

        public int Id
        {
            get
            {
                return id;
            }
        }

        public Game Game
        {
            get
            {
                return ScreenManager.Instance.Game;
            }
        }

        public ComponentDescriptionContainer DescriptionContainer
        {
            get
            {
                return descriptionContainer;
            }
        }

        protected IntegrityComponent()
        {
            id = count;
            count++;
            descriptionContainer = new ComponentDescriptionContainer(); 
        }

        public virtual void Dispose()
        {
            descriptionContainer.Dispose();
        }

        public virtual void Initialize(IntegrityDescription d) 
        {
            descriptionContainer.Initialize(d);
        }

        public virtual void AddedToScreen(IScreenService ss) { }
        /// <summary>
        /// Disposes only when DisposeOnScreenRemove is set; otherwise the component and its
        /// container survive removal and can be added again.
        /// </summary>
        public virtual void RemovedFromScreen(IScreenService ss) 
        {
            if (DisposeOnScreenRemove)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Overrides that skip base.Update leave UpdateChange as it was.
        /// </summary>
        public virtual void Update()
        {
            DescriptionContainer.UpdateChange = false;
        }

        /// <summary>
        /// The id doubles as hash code; Equals is not overridden here, so equality stays by
        /// reference and hashing agrees with it.
        /// </summary>
        public override int GetHashCode()
        {
            return id;
        }
    }
}
