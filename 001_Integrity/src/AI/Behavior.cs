/*
 * Base for behaviors that track their own state and react when registered children complete. A
 * behavior starts IDLE, becomes PROCESSING on Initialize, and marks itself COMPLETE through
 * Complete, which also flags its parent. Register passes each child to a StateController with a
 * pooled binding that pairs COMPLETE with IDLE and the callback. Update drives that controller, so
 * callbacks run only from Update. UnRegister returns the stored binding and its own probe binding
 * to the pool.
 */
namespace Integrity.AI
{
    using System;
    using Integrity.Work;
    using Integrity.Screen;
    using Integrity.Utils;
    using Microsoft.Xna.Framework;

    public class Behavior : IDisposable, IBehaviorChild
    {
        public Boolean UpdateFlag = false;
        /// <summary>
        /// Initialize calls Copy on this object, so a subclass must assign Description, for example
        /// in its constructor, before Initialize runs; otherwise a NullReferenceException follows.
        /// </summary>
        public BehaviorDescription Description;

        private StateController controller = new StateController();
        private StateEntityBindingFactory bindingFactory = new StateEntityBindingFactory();
        protected IScreenService screenService;
        /// <summary>
        /// Set only by RemoveRequest and cleared again by Initialize.
        /// </summary>
        private Boolean removeRequested;

        public Integrity.Utils.StateEntity StateEntity { get; set; }
        public Game Game { get { return ScreenManager.Instance.Game; } }
        public Behavior Parent { get; set; }
        public Boolean RemoveRequested { get { return this.removeRequested; } }

        public int UpdateOrder = 1000;

        public Behavior()
        {
            this.StateEntity = new Integrity.Utils.StateEntity();
            this.StateEntity.State = BehaviorState.IDLE_STATE;
        }

        public virtual void Initialize(BehaviorDescription bd)
        {
            this.Description.Copy(bd);
            this.StateEntity.State = BehaviorState.PROCESSING_STATE;
            this.removeRequested = false;
            this.UpdateFlag = false;
        }

        /// <summary>
        /// Also makes this behavior the child's Parent, so a child Behavior that calls Complete
        /// raises this behavior's UpdateFlag.
        /// </summary>
        public void Register(IBehaviorChild bc, StateChange sc)
        {
            bc.Parent = this;
            StateEntityBinding seb = this.bindingFactory.New();
            seb.DetectState = WorkState.COMPLETE_STATE;
            seb.InvokeState = WorkState.IDLE_STATE;
            seb.Delegate = sc;
            seb.Child = bc;

            this.controller.RegisterState(bc.StateEntity, seb);
        }

        /// <summary>
        /// The binding built here is only a probe with the same fields as in Register. Whatever the
        /// controller returns for it is freed to the pool, along with the probe itself.
        /// </summary>
        public void UnRegister(IBehaviorChild bc, StateChange sc)
        {
            StateEntityBinding seb = this.bindingFactory.New();
            seb.DetectState = Integrity.Work.WorkState.COMPLETE_STATE;
            seb.InvokeState = Integrity.Work.WorkState.IDLE_STATE;
            seb.Delegate = sc;
            seb.Child = bc;

            StateEntityBinding seb2 = this.controller.UnRegisterState(bc.StateEntity, seb);
            if (seb2 != null)
            {
                this.bindingFactory.Free(seb2);
            }

            this.bindingFactory.Free(seb);
        }

        public virtual void Update()
        {
            this.controller.Update();
        }

        public virtual void Dispose()
        {
        }

        protected void Complete()
        {
            this.StateEntity.State = BehaviorState.COMPLETE_STATE;
            if (this.Parent != null)
            {
                this.Parent.UpdateFlag = true;
            }
        }

        public virtual void AddChildren(IScreenService screenService)
        {
            this.screenService = screenService;
        }
        public virtual void RemoveChildren(IScreenService screenService)
        {
            this.screenService = null;

        }
        public virtual void RemoveRequest()
        {
            this.removeRequested = true;
        }

        private class StateEntityBindingFactory : Integrity.Utils.Factory<StateEntityBinding>
        {
            /// <summary>
            /// The pool is created with a size of 2 and, unlike the other factories, does not call
            /// PopulateCache.
            /// </summary>
            public StateEntityBindingFactory()
                : base(2)
            {
            }

            protected override StateEntityBinding Create()
            {
                return new StateEntityBinding();
            }
        }
   }
}
