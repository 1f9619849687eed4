/*
 * Holds 3D draw components under one component and drives them in DrawOrder. Add and Remove only
 * queue pooled requests. Update applies the queue first, inserting added components in sorted
 * position and telling each it was added or removed, then updates every child. Draw and the
 * visibility and check calls pass straight through to each child in list order. Queued adds hand
 * children the screen service stored by AddedToScreen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Integrity.Camera;
using Microsoft.Xna.Framework.Content;
using Integrity.Terrain;
using Integrity.Utils;

namespace Integrity.Component
{
    /// <summary>
    /// A component that handles drawing of many different 3D components in
    /// batches for maximum efficiency.
    /// </summary>
    public class DrawBatch : DrawComponent
    {
        #region Add/Remove

        /// <summary>
        /// One queued request; AddFlag true means add, false means remove.
        /// </summary>
        private class AddRemoveComponent
        {
            public bool
                AddFlag;
            public IntegrityComponent
                IC;
        }

        /// <summary>
        /// Pools request objects: passes 100 to the base factory and pre-fills its cache, and Free
        /// clears IC so a pooled request keeps no component reference.
        /// </summary>
        private class AddRemoveComponentFactory :
            Utils.Factory<AddRemoveComponent>
        {
            public AddRemoveComponentFactory()
                : base(100)
            {
                PopulateCache();
            }

            protected override AddRemoveComponent Create()
            {
                return new AddRemoveComponent();
            }

            public override void Free(AddRemoveComponent ic)
            {
                base.Free(ic);
                ic.IC = null;
            }
        }

        #endregion

        #region Fields

        private AddRemoveComponentFactory
            arcFactory;
        /// <summary>
        /// Requests made since the last Update, applied in the order they were queued.
        /// </summary>
        private List<AddRemoveComponent>
            arcDrawList;

        /// <summary>
        /// Children kept in ascending DrawOrder by AddToSortedDrawList.
        /// </summary>
        private List<DrawComponent>
            drawComponents;

        Screen.IScreenService
            screenService;

        #endregion

        #region Constructor

        public DrawBatch()
        {
            arcFactory = new AddRemoveComponentFactory();
            arcDrawList = new List<AddRemoveComponent>();
            drawComponents = new List<DrawComponent>();
        }

        public override void Dispose()
        {
            base.Dispose();
            arcDrawList = null;
            drawComponents = null;
        }

        /// <summary>
        /// Children already present are told first; the service is then stored for later queued
        /// adds and removes.
        /// </summary>
        public override void AddedToScreen(Screen.IScreenService ss)
        {
            base.AddedToScreen(ss);

            // Add the children
            foreach (DrawComponent dc in drawComponents)
            {
                dc.AddedToScreen(ss);
            }
            screenService = ss;
        }

        public override void RemovedFromScreen(Screen.IScreenService ss)
        {
            base.RemovedFromScreen(ss);

            // remove the children
            foreach (DrawComponent dc in drawComponents)
            {
                dc.RemovedFromScreen(ss);
            }
        }

        #endregion

        #region Collection

        /// <summary>
        /// The component joins the list only at the next Update; adding it twice queues two
        /// inserts.
        /// </summary>
        public void Add(DrawComponent dc)
        {
            AddRemoveComponent arc = arcFactory.New();
            arc.AddFlag = true;
            arc.IC = dc;
            arcDrawList.Add(arc);
        }

        public void Remove(DrawComponent dc)
        {
            AddRemoveComponent arc = arcFactory.New();
            arc.AddFlag = false;
            arc.IC = dc;
            arcDrawList.Add(arc);
        }

        #endregion

        #region UpdateAndDraw

        public override void Update()
        {
            // Adds and removes once per update, these are not inside the change
            // check code since the user has explicitly told us to add or remove
            // this component.
            foreach (AddRemoveComponent arc in arcDrawList)
            {
                // Requests are applied in order, so an add followed by a remove in one frame
                // leaves the component out.
                if (arc.AddFlag)
                {
                    AddToSortedDrawList((DrawComponent)arc.IC);
                    arc.IC.AddedToScreen(screenService);
                }
                else
                {
                    // List.Remove drops only the first match and does nothing if absent, yet
                    // RemovedFromScreen is still called.
                    drawComponents.Remove((DrawComponent)arc.IC);
                    arc.IC.RemovedFromScreen(screenService);
                }
                // Each request returns to the pool after use; the list is cleared only after the
                // loop, since it cannot change while enumerated.
                arcFactory.Free(arc);
            }
            arcDrawList.Clear();

            // Pending changes come first, so a component added this frame also updates this frame.
            foreach (DrawComponent dc in drawComponents)
            {
                dc.Update();
            }
            base.Update();
        }

        /// <summary>
        /// Children draw in ascending DrawOrder.
        /// </summary>
        public override void Draw()
        {
            foreach (DrawComponent dc in drawComponents)
            {
                dc.Draw();
            }
            base.Draw();
        }

        #endregion

        #region Visibility and DescriptionChange

        /// <summary>
        /// This method updates the visible components list which defines who is 
        /// visible and therefore needs to be drawn. This call must happen
        /// AFTER the description swap has occured since we accessed the UPDATE
        /// description (post swap) and determine with it is visible and therefore
        /// needs to be drawn.
        /// </summary>
        public override void UpdateVisibility()
        {
            foreach (DrawComponent dc in drawComponents)
            {
                dc.UpdateVisibility();
            }
        }

        public override void UpdateCheck()
        {
            foreach (DrawComponent dc in drawComponents)
            {
                dc.UpdateCheck();
            }
        }

        public override void SwapVisibilityList()
        {
            foreach (DrawComponent dc in drawComponents)
            {
                dc.SwapVisibilityList();
            }
        }

        #endregion

        #region AddAndRemove

        // A basic binary sort algorithm
        private void AddToSortedDrawList(DrawComponent dc)
        {
            // Binary search over the window from g up to, but not including, l. A larger DrawOrder
            // moves g past the midpoint, a smaller one pulls l to it, and an equal one stops
            // there, so the new entry goes before that equal one. Example: orders [1, 3, 5]
            // inserting 4 gives i=1 and g=2, then i=2 and l=2; g equals l, so insert at 2, giving
            // [1, 3, 4, 5]. An empty list inserts at 0.
            bool found = false;
            int g = 0;
            int l = drawComponents.Count;

            int i = 0;
            if (l > 0)
            {
                while (!found)
                {
                    i = (g + l) / 2;
                    int r = dc.DrawOrder - drawComponents[i].DrawOrder;
                    if (r > 0)
                    {
                        g = i + 1;
                    }
                    else if (r < 0)
                    {
                        l = i;
                    }
                    else if (r == 0)
                    {
                        found = true;
                    }
                    // Once the window is empty, g is the first position whose DrawOrder is not
                    // smaller than the new one.
                    if (g == l)
                    {
                        i = g;
                        found = true;
                    }
                    else if (g > l)
                    {
                        i = g;
                        found = true;
                    }
                }
            }

            drawComponents.Insert(i, dc);
        }

        #endregion
    }
}
