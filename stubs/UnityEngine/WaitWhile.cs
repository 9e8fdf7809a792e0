// Stand-in for UnityEngine.WaitWhile: a coroutine waits while the predicate is true.
using System;

namespace UnityEngine
{
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate_;

        public WaitWhile(Func<bool> predicate) { predicate_ = predicate; }

        public override bool keepWaiting { get { return predicate_(); } }
    }
}
