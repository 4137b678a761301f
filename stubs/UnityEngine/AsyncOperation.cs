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

        public int priority { get; set; }

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (_isDone)
                    value(this);
                else
                    _completed += value;
            }
            remove { _completed -= value; }
        }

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
