// Stand-in for UnityEngine.AsyncOperation: an operation that the engine loop completes in a later frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool isDone_;

        public bool isDone { get { return isDone_; } }
        public float progress { get { return isDone_ ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;

        /// Stand-in hook: marks the operation done.
        internal void Complete()
        {
            isDone_ = true;
            completed?.Invoke(this);
        }
    }
}
