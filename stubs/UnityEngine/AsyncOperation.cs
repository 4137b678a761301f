// Stand-in for Unity's AsyncOperation (UnityEngine): an operation that the engine completes; coroutines may wait on it.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;
        private Action<AsyncOperation> _completed;

        public bool isDone
        {
            get { return _isDone; }
        }

        public float progress { get; protected internal set; }

        public bool allowSceneActivation { get; set; } = true;

        protected internal void SetDone()
        {
            if (_isDone)
                return;
            _isDone = true;
            progress = 1f;
            Action<AsyncOperation> handler = _completed;
            _completed = null;
            if (handler != null)
                handler(this);
        }
    }
}
