/*
 * Base for reflective callbacks: it pairs a target object with a MethodInfo and gives the pair
 * value equality.
 */
using System;
using System.Reflection;

namespace Jallavik.AutoMaton.BackEnd
{
    internal class Delegeter : IEquatable<Delegeter>
    {
        protected object target_;
        protected MethodInfo method_;
        private Int32 hash_;
        
        protected Delegeter (object target, MethodInfo method)
        {
            target_ = target;
            method_ = method;
            // Both target and method must be non-null here, because their hashes are taken at
            // construction. The hash is computed once and cached.
            hash_ = (target_.GetHashCode () ^ method_.GetHashCode ());
        }

        override
        public Boolean Equals (object other) { return Equals ( other as Delegeter ); }
        override
        public Int32 GetHashCode () { return hash_; }

        public Boolean Equals (Delegeter other)
        {
            Boolean ret = false;
            if (null != other)
            {
                ret = ( target_ == other.target_ && method_ == other.method_ );
            }
            return ret;
        }
    }
}
