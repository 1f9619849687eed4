using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Integrity.Component
{
    /// <summary>
    /// A component that handles drawing of many different 2D components in
    /// batches for maximum efficiency.
    /// </summary>
    public class DrawBatch2D : DrawComponent
    {
        /// <summary>
        /// The draw-side description, which Draw reads; the update and work sides are separate
        /// instances that share the same SpriteBatch.
        /// </summary>
        private DrawBatch2DDescription drawDescription
        {
            get
            {
                return ((DrawBatch2DDescription)DescriptionContainer.DrawDescription);
            }
        }

        #region Constructor

        /// <summary>
        /// Constructor must be called after the graphics device as been
        /// initialized ie. when LoadContent and beyond. 
        /// </summary>
        public DrawBatch2D()
        {
            arcFactory = new AddRemoveComponentFactory();
            arcDrawList = new List<AddRemoveComponent>();
            drawComponents = new List<DrawComponent2D>();

            bufferSwapComponents = new List<DrawComponent2D>();
            visibleDrawComponents = new List<DrawComponent2D>[2];
            visibleDrawComponents[0] = new List<DrawComponent2D>();
            visibleDrawComponents[1] = new List<DrawComponent2D>();

            // SpriteBatch needs a live graphics device, so this constructor cannot run before the
            // device exists.
            SpriteBatch sb = new SpriteBatch(Game.GraphicsDevice);

            DescriptionContainer.WorkDescription = new DrawBatch2DDescription(sb);
            DescriptionContainer.UpdateDescription = new DrawBatch2DDescription(sb);
            DescriptionContainer.DrawDescription = new DrawBatch2DDescription(sb);
        }

        /// <summary>
        /// Children are disposed here, but requests still queued in arcDrawList are dropped without
        /// being applied.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            arcDrawList = null;
            if (drawComponents != null)
                foreach (DrawComponent2D dc in drawComponents)
                {
                    dc.Dispose();
                }
            drawComponents = null;
            bufferSwapComponents = null;

            visibleDrawComponents = null;
        }

        public override void AddedToScreen(Screen.IScreenService ss)
        {
            base.AddedToScreen(ss);

            // Add the children
            foreach (DrawComponent2D dc in drawComponents)
            {
                dc.AddedToScreen(ss);
            }
            screenService = ss;
        }

        public override void RemovedFromScreen(Screen.IScreenService ss)
        {
            base.RemovedFromScreen(ss);

            // remove the children
            foreach (DrawComponent2D dc in drawComponents)
            {
                dc.RemovedFromScreen(ss);
            }
            // Keeps the screen service, so add and remove requests still queued are delivered to
            // this same screen.
            screenService = ss;
        }

        #endregion

        #region Fields

        AddRemoveComponentFactory arcFactory;
        List<AddRemoveComponent> arcDrawList;

        List<DrawComponent2D> drawComponents;
        List<DrawComponent2D> bufferSwapComponents;

        /// <summary>
        /// Double buffer: UpdateVisibility fills the update slot while Draw reads the draw slot,
        /// and SwapVisibilityList exchanges the two.
        /// </summary>
        int visibleUpdateIndex = 0;
        int visibleDrawIndex = 1;
        List<DrawComponent2D>[] visibleDrawComponents;

        Screen.IScreenService screenService;

        /// <summary>
        /// The add is deferred to the next Update, so the list is never changed while Draw or
        /// UpdateCheck is looping over it.
        /// </summary>
        public void Add(DrawComponent2D dc)
        {
            AddRemoveComponent arc = arcFactory.New();
            arc.AddFlag = true;
            arc.IC = dc;
            arcDrawList.Add(arc);
        }

        /// <summary>
        /// Deferred like Add, and a remove of a component that was never added simply does nothing.
        /// </summary>
        public void Remove(DrawComponent2D dc)
        {
            AddRemoveComponent arc = arcFactory.New();
            arc.AddFlag = false;
            arc.IC = dc;
            arcDrawList.Add(arc);
        }

        #endregion

        #region UpdateAndDraw

        /// <summary>
        /// Requests are applied in the order they were queued, so an add followed by a remove of
        /// the same component leaves it out.
        /// </summary>
        public override void Update()
        {
            // Adds and removes once per update, these are not inside the change
            // check code since the user has explicitly told us to add or remove
            // this component.
            foreach (AddRemoveComponent arc in arcDrawList)
            {
                if (arc.AddFlag)
                {
                    AddToSortedDrawList(
                        (DrawComponent2D)arc.IC);
                    arc.IC.AddedToScreen(screenService);
                }
                else
                {
                    drawComponents.Remove((DrawComponent2D)arc.IC);
                    arc.IC.RemovedFromScreen(screenService);
                }
                // Clearing IC on return to the pool drops the reference to the component.
                arcFactory.Free(arc);
            }
            arcDrawList.Clear();

            // Now do the buffer swap for the changed components.
            foreach (DrawComponent2D dc in bufferSwapComponents)
            {
                // Only components flagged as changed in UpdateCheck swap their descriptions, once
                // each per Update.
                dc.DescriptionContainer.DescriptionSwap();
            }
            bufferSwapComponents.Clear();
        }

        public override void Draw()
        {
            // One Begin/End pair is shared by every visible child; a child that ends and restarts
            // the batch, as ImageNormalComponent does, must leave it begun.
            drawDescription.SpriteBatch.Begin();
            List<DrawComponent2D> visibleComponents =
                visibleDrawComponents[visibleDrawIndex];
            foreach (DrawComponent2D dc in visibleComponents)
            {
                dc.Draw(drawDescription.SpriteBatch);
            }
            drawDescription.SpriteBatch.End();
        }

        #endregion

        #region Visibility and DescriptionChange

        /// <summary>
        /// Tests the update slot, which UpdateVisibility has just filled.
        /// </summary>
        public override bool IsVisible()
        {
            return visibleDrawComponents[visibleUpdateIndex].Count > 0;
        }

        /// <summary>
        /// This method updates the visible components list which defines who is 
        /// visible and therefore needs to be drawn. This call must happen
        /// AFTER the description swap has occured since we accessed the UPDATE
        /// description (post swap) and determine with it is visible and therefore
        /// needs to be drawn.
        /// </summary>
        public override void UpdateVisibility()
        {
            // we update the visiblity list according to who is visible post
            // description swap.
            List<DrawComponent2D> vl =
                visibleDrawComponents[visibleUpdateIndex];
            vl.Clear();
            foreach (DrawComponent2D dc in drawComponents)
            {
                if (dc.IsVisible())
                    vl.Add(dc);
            }
        }

        /// <summary>
        /// Must run before Update, which consumes bufferSwapComponents and then clears it.
        /// </summary>
        public override void UpdateCheck()
        {
            foreach (DrawComponent2D dc in drawComponents)
            {
                if (dc.DescriptionContainer.UpdateChange)
                {
                    // If there was a change we add the component to the buffer
                    // swap components list.
                    bufferSwapComponents.Add(dc);
                    dc.Update();
                }
            }
        }

        /// <summary>
        /// After the swap, Draw sees the list built by the last UpdateVisibility.
        /// </summary>
        public override void SwapVisibilityList()
        {
            int temp = this.visibleDrawIndex;
            this.visibleDrawIndex = this.visibleUpdateIndex;
            this.visibleUpdateIndex = temp;
        }

        #endregion

        #region AddAndRemove

        /// <summary>
        /// Binary search over a list kept in ascending DrawOrder. g and l bound the half-open range
        /// [g, l). For orders 1,3,5 and a new 4: i=1 gives g=2, then i=2 gives l=2, and it is
        /// inserted at 2.
        /// </summary>
        private void AddToSortedDrawList(DrawComponent2D dc)
        {
            bool found = false;
            int g = 0;
            int l = drawComponents.Count;

            int i = 0;
            if (l > 0)
            {
                while (!found)
                {
                    i = (g + l) / 2;
                    // The subtraction can overflow when DrawOrder values lie far apart in sign,
                    // which would reverse the comparison.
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
                        // With an equal DrawOrder it is inserted at the matching index, ahead of
                        // that element; which of several equal elements is matched is not fixed.
                        found = true;
                    }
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

        private class AddRemoveComponent
        {
            public bool AddFlag;
            public IntegrityComponent IC;
        }

        private class AddRemoveComponentFactory :
            Utils.Factory<AddRemoveComponent>
        {
            /// <summary>
            /// The pool is pre-filled with 100 request objects, so Add and Remove do not allocate
            /// in normal use.
            /// </summary>
            public AddRemoveComponentFactory() : base(100)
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
    }
}
