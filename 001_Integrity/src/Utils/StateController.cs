/*
 * Pairs state entities with bindings and fires each binding when its entity reaches the binding's
 * DetectState. Update works in two passes: it first gathers the matching entries into
 * tempInfoList, then fires them. That way a delegate can register or unregister entries without
 * changing the list being enumerated. StateInfo records are drawn from a pool and returned to it
 * on unregister.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Integrity.Utils
{
    public class StateController
    {
        /// <summary>
        /// Holds one registration: an entity paired with a binding.
        /// </summary>
        private class StateInfo
        {
            public Integrity.Utils.StateEntity se;
            public Integrity.Utils.StateEntityBinding seb;
        }
        private class StateInfoFactory : Factory<StateInfo>
        {
            public StateInfoFactory()
                : base(1)
            {

            }
            protected override StateInfo Create()
            {
                return new StateInfo();
            }
        }

        private List<StateInfo> tempInfoList;
        private List<StateInfo> stateInfoList;
        private StateInfoFactory stateInfoFactory;

        public StateController()
        {
            stateInfoList = new List<StateInfo>(10);
            tempInfoList = new List<StateInfo>(10);
            stateInfoFactory = new StateInfoFactory();
        }

        public void Update()
        {
            // Populate the temporary list

            tempInfoList.Clear();
            // First pass: collect only. Entries are not fired while stateInfoList is being
            // enumerated.
            foreach (var item in stateInfoList)
            {
                if (item.se.State == item.seb.DetectState)
                {
                    tempInfoList.Add(item);
                }
            }

            foreach (var item in tempInfoList)
            {
                // The state is set to InvokeState before the delegate runs, so the delegate sees
                // the new state and may overwrite it, for example to set DetectState again.
                item.se.State = item.seb.InvokeState;
                item.seb.Delegate(item.seb.Child);
            }
        }
        public int Count
        {
            get
            {
                return (stateInfoList.Count);
            }
        }

        /// <summary>
        /// Duplicate registrations are kept, and each entry fires on its own.
        /// </summary>
        public void RegisterState(StateEntity stateEntity, StateEntityBinding binding)
        {
            StateInfo info = stateInfoFactory.New();
            info.se = stateEntity;
            info.seb = binding;
            stateInfoList.Add(info);
        }

        /// <summary>
        /// Removes only the first entry of that very entity matching the binding. Returns that
        /// binding, or null when no entry matches.
        /// </summary>
        public StateEntityBinding UnRegisterState(StateEntity stateEntity, StateEntityBinding binding)
        {
            bool found = false;
            StateInfo info = null;

            int i = 0;
            for (i = 0; i < stateInfoList.Count; ++i )
            {
                info = stateInfoList[i];
                // The entity is compared by reference and the binding with Equals.
                if (info.se == stateEntity && info.seb.Equals(binding))
                {
                    found = true;
                    break;
                }
            }

            if (found)
            {
                stateInfoList.RemoveAt(i);
                stateInfoFactory.Free(info);
                return (info.seb);
            }

            return (null);

        }


    }
}
