// Stand-in for UnityEngine.Coroutine: a running coroutine; the engine loop resumes it when what it waits for is done.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner_;
        internal readonly IEnumerator routine_;
        readonly Stack<IEnumerator> stack_ = new Stack<IEnumerator>();
        Func<bool> ready_;
        int readyFrame_;
        internal bool endOfFrame_;
        internal bool done_;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            owner_ = owner;
            routine_ = routine;
            stack_.Push(routine);
        }

        internal void Stop()
        {
            done_ = true;
            owner_.coroutines_.Remove(this);
        }

        /// Whether it may resume now (frame phase, or end of frame phase).
        internal bool IsReady(bool endOfFrame)
        {
            if (done_ || endOfFrame != endOfFrame_) return false;
            if (!endOfFrame && Time.frameCount < readyFrame_) return false;
            return ready_ == null || ready_();
        }

        /// Runs the coroutine to its next yield.
        internal void Advance()
        {
            HashSet<CustomYieldInstruction> passed = null;
            while (!done_)
            {
                var top = stack_.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    stack_.Pop();
                    if (stack_.Count == 0) { Stop(); return; }
                    continue;
                }
                if (done_) return;
                var current = top.Current;
                ready_ = null;
                endOfFrame_ = false;
                readyFrame_ = Time.frameCount + 1;
                // A yield instruction already met lets the coroutine go on; one it comes back to within the same frame (a
                // loop around an instruction that stays met) is checked from the next frame, so the frame can end.
                if (current is CustomYieldInstruction instruction && (instruction.keepWaiting || !(passed ??= new HashSet<CustomYieldInstruction>()).Add(instruction)))
                {
                    ready_ = () => !instruction.keepWaiting;
                    return;
                }
                if (current is IEnumerator nested)
                {
                    stack_.Push(nested);
                    continue;
                }
                if (current is Coroutine other) ready_ = () => other.done_;
                else if (current is WaitForSeconds wait)
                {
                    var until = Time.time + wait.seconds_;
                    ready_ = () => Time.time >= until;
                }
                else if (current is AsyncOperation operation) ready_ = () => operation.isDone;
                else if (current is WaitForEndOfFrame) endOfFrame_ = true;
                return;
            }
        }
    }
}
