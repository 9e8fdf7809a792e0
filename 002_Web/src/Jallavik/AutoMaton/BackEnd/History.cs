/*
 * Remembers a machine's state positions across exit. On entry it restores them, but only when the
 * entering event's type is one of the registered hooks.
 */
using System;
using System.Collections.Generic;

using Jallavik.AutoMaton.FrontEnd;

namespace Jallavik.AutoMaton.BackEnd
{
    internal class History
    {
        private BaseState[] position_;
        private HashSet<Type> hooks_ = new HashSet<Type> ();

        public History (BaseState[] position)
        {
            // Cloned so that later writes here do not change the caller's array.
            position_ = position.Clone () as BaseState[];
        }

        public void addHook (FrontEnd.History value)
        {
            foreach( Type element in value.hooks ) { hooks_.Add (element); }
        }

        public BaseState[] entry (IEvent evt, BaseState[] current)
        {
            BaseState[] initial = current;
            if (true == hooks_.Contains (evt.GetType ()))
            {
                // Overwrites the caller's array in place. The returned reference is that same
                // array, whether or not it was restored.
                Array.Copy (position_, current, current.Length);
            }
            return initial;
        }

        public void exit (BaseState[] current)
        {
            Array.Copy (current, position_, current.Length);
        }

        public Boolean contain (Type evt) { return hooks_.Contains (evt); }
    }
}
