// Stand-in for UnityEngine.Events.UnityEventBase: the listener list shared by every UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        readonly List<Delegate> calls_ = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null) calls_.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            calls_.Remove(call);
        }

        public void RemoveAllListeners()
        {
            calls_.Clear();
        }

        // A copy, so listeners added or removed while the event runs take effect on the next Invoke.
        protected Delegate[] Calls()
        {
            return calls_.ToArray();
        }
    }
}
