// Stand-in for UnityEngine.WaitUntil: a coroutine waits until the predicate is true.
using System;

namespace UnityEngine
{
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate_;

        public WaitUntil(Func<bool> predicate) { predicate_ = predicate; }

        public override bool keepWaiting { get { return !predicate_(); } }
    }
}
