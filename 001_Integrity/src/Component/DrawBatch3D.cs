/*
 * Draw component that owns a set of 3D draw components, kept sorted by DrawOrder, and draws the
 * visible ones as one batch. Add and Remove only queue requests in pooled records. Update applies
 * those requests in order, tells each child it was added to or removed from the screen, and swaps
 * description buffers for children that UpdateCheck found changed. Visibility is double-buffered:
 * UpdateVisibility fills one list, Draw reads the other, and SwapVisibilityList exchanges them, so
 * a frame draws the set computed before the last swap.
 */
namespace Integrity.Component
{
    using System;
    using System.Collections.Generic;
    using Integrity.Screen;

    public class DrawBatch3D : DrawComponent
    {
        /// <summary>
        /// One queued request: AddFlag true means add IC, false means remove it.
        /// </summary>
        private class AddRemoveComponent
        {
            public Boolean AddFlag;
            public IntegrityComponent IC;
        }

        private class AddRemoveComponentFactory : Integrity.Utils.Factory<AddRemoveComponent>
        {
            public AddRemoveComponentFactory() : base(100)
            {
                this.PopulateCache();
            }

            protected override AddRemoveComponent Create()
            {
                return new AddRemoveComponent();
            }

            /// <summary>
            /// IC is cleared after the record goes back to the pool, so a pooled record keeps no
            /// component alive.
            /// </summary>
            public override void Free(AddRemoveComponent ic)
            {
                base.Free(ic);
                ic.IC = null;
            }
        }

        private AddRemoveComponentFactory arcFactory;
        private List<AddRemoveComponent> arcDrawList;
        private List<DrawComponent3D> drawComponents;
        private List<DrawComponent3D> bufferSwapComponents;

        /// <summary>
        /// Indexes into visibleDrawComponents. They start as 0 and 1, always differ, and trade
        /// places in SwapVisibilityList.
        /// </summary>
        private int visibleUpdateIndex = 0;
        private int visibleDrawIndex = 1;
        private List<DrawComponent3D>[] visibleDrawComponents;

        private IScreenService screenService;

        private DrawBatch3DDescription drawDescription
        {
            get { return (DrawBatch3DDescription)(this.DescriptionContainer.DrawDescription); }
        }

        public DrawBatch3D()
        {
            this.arcFactory = new AddRemoveComponentFactory();
            this.arcDrawList = new List<AddRemoveComponent>();
            this.drawComponents = new List<DrawComponent3D>();
            this.bufferSwapComponents = new List<DrawComponent3D>();
            this.visibleDrawComponents = new List<DrawComponent3D>[2];
            this.visibleDrawComponents[0] = new List<DrawComponent3D>();
            this.visibleDrawComponents[1] = new List<DrawComponent3D>();

            this.DescriptionContainer.WorkDescription = new DrawBatch3DDescription();
            this.DescriptionContainer.UpdateDescription = new DrawBatch3DDescription();
            this.DescriptionContainer.DrawDescription = new DrawBatch3DDescription();
        }

        public override void Dispose()
        {
            base.Dispose();
            this.arcDrawList = null;
            if (this.drawComponents != null)
            {
                foreach (DrawComponent3D dc in this.drawComponents)
                {
                    if (dc != null)
                    {
                        dc.Dispose();
                    }
                }
            }
            this.drawComponents = null;
            this.bufferSwapComponents = null;
            this.visibleDrawComponents = null;
        }

        public override void AddedToScreen(IScreenService ss)
        {
            base.AddedToScreen(ss);
            foreach (DrawComponent3D dc in this.drawComponents)
            {
                dc.AddedToScreen(ss);
            }
            // Children added later through Update receive this service. If queued adds are
            // processed before the batch is added to a screen, those children receive null.
            this.screenService = ss;
        }

        public override void RemovedFromScreen(IScreenService ss)
        {
            base.RemovedFromScreen(ss);
            foreach (DrawComponent3D dc in this.drawComponents)
            {
                dc.RemovedFromScreen(ss);
            }
        }

        /// <summary>
        /// The add is queued, not applied. Adding the same component twice inserts it twice, and an
        /// Add followed by a Remove in the same frame leaves it out.
        /// </summary>
        public void Add(DrawComponent3D dc)
        {
            AddRemoveComponent arc = this.arcFactory.New();
            arc.AddFlag = true;
            arc.IC = dc;
            this.arcDrawList.Add(arc);
        }

        public void Remove(DrawComponent3D dc)
        {
            AddRemoveComponent arc = this.arcFactory.New();
            arc.AddFlag = false;
            arc.IC = dc;
            this.arcDrawList.Add(arc);
        }

        public override void Update()
        {
            foreach (AddRemoveComponent arc in this.arcDrawList)
            {
                if (arc.AddFlag)
                {
                    this.AddToSortedDrawList((DrawComponent3D)arc.IC);
                    arc.IC.AddedToScreen(this.screenService);
                }
                else
                {
                    // List.Remove returns false for a component that is not present, but
                    // RemovedFromScreen is still called on it.
                    this.drawComponents.Remove((DrawComponent3D)arc.IC);
                    arc.IC.RemovedFromScreen(this.screenService);
                }
                this.arcFactory.Free(arc);
            }
            this.arcDrawList.Clear();

            // Components queued by UpdateCheck have DescriptionSwap called here, and then the
            // queue is emptied.
            foreach (DrawComponent3D dc in this.bufferSwapComponents)
            {
                dc.DescriptionContainer.DescriptionSwap();
            }
            this.bufferSwapComponents.Clear();
        }

        public override void Draw()
        {
            Microsoft.Xna.Framework.Graphics.GraphicsDevice gd = this.Game.GraphicsDevice;
            // Fixed render states for the whole batch: alpha blending, default depth testing,
            // counter-clockwise culling and linear wrapping on sampler 0. Children draw with the
            // Technique from this batch's draw description.
            gd.BlendState = Microsoft.Xna.Framework.Graphics.BlendState.AlphaBlend;
            gd.DepthStencilState = Microsoft.Xna.Framework.Graphics.DepthStencilState.Default;
            gd.RasterizerState = Microsoft.Xna.Framework.Graphics.RasterizerState.CullCounterClockwise;
            gd.SamplerStates[0] = Microsoft.Xna.Framework.Graphics.SamplerState.LinearWrap;
            
            List<DrawComponent3D> visibleComponents = this.visibleDrawComponents[this.visibleDrawIndex];
            foreach (DrawComponent3D dc in visibleComponents)
            {
                dc.Draw(this.drawDescription.Technique);
            }
        }

        public override Boolean IsVisible()
        {
            // Reports on the list UpdateVisibility last filled, not the one Draw is using.
            return this.visibleDrawComponents[this.visibleUpdateIndex].Count > 0;
        }

        public override void UpdateVisibility()
        {
            List<DrawComponent3D> visibleComponents = this.visibleDrawComponents[this.visibleUpdateIndex];
            visibleComponents.Clear();
            foreach (DrawComponent3D dc in this.drawComponents)
            {
                if (dc.IsVisible())
                {
                    visibleComponents.Add(dc);
                }
            }
        }

        public override void UpdateCheck()
        {
            // Only children whose UpdateChange is set are updated and queued for a swap in the
            // next Update.
            foreach (DrawComponent3D dc in this.drawComponents)
            {
                if (dc.DescriptionContainer.UpdateChange)
                {
                    this.bufferSwapComponents.Add(dc);
                    dc.Update();
                }
            }
        }

        public override void SwapVisibilityList()
        {
            int temp = this.visibleDrawIndex;
            this.visibleDrawIndex = this.visibleUpdateIndex;
            this.visibleUpdateIndex = temp;
        }

        /// <summary>
        /// Binary search for the insert position by DrawOrder; on an empty list the component goes
        /// in at 0. For DrawOrders 10, 20, 30 and a new 25: mid 1 gives 5 &gt; 0, so lo becomes 2;
        /// mid 2 gives -5, so hi becomes 2; lo equals hi and 25 goes in at index 2. A tie stops at
        /// the equal element's index, so among equal DrawOrders insertion order is not kept.
        /// </summary>
        private void AddToSortedDrawList(DrawComponent3D dc)
        {
            Boolean repeat = false;
            int lo = 0;
            int hi = this.drawComponents.Count;
            int mid = 0;
            if (hi > 0)
            {
                while (!repeat)
                {
                    mid = (lo + hi) / 2;
                    int test = dc.DrawOrder - this.drawComponents[mid].DrawOrder;
                    if(test >  0)
                    {
                        lo = mid + 1;
                    }
                    else if (test < 0)
                    {
                        hi = mid;
                    }
                    else if (test == 0)
                    {
                        repeat = true;
                    }
                    
                    if(lo == hi)
                    {
                        mid = lo;
                        repeat = true;
                    }
                    else if (lo > hi)
                    {
                        mid = lo;
                        repeat = true;
                    }
                }
            }
            this.drawComponents.Insert(mid, dc);
        }
    }
}
