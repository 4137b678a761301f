// Stand-in for Unity's Component (UnityEngine): a part bound to a GameObject, with component lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _placeholderFilled;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject != null ? _gameObject.transform : null; }
        }

        public override string name
        {
            get { return _gameObject != null ? _gameObject.name : base.name; }
            set
            {
                if (_gameObject != null)
                    _gameObject.name = value;
                else
                    base.name = value;
            }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return _gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>();
        }

        internal override void DestroyNow()
        {
            // Destroying a Transform here destroys its whole GameObject, where Unity refuses and
            // logs that a Transform cannot be destroyed.
            if (this is Transform)
            {
                if (_gameObject != null && !_gameObject._destroyed)
                    _gameObject.DestroyNow();
                return;
            }
            EngineLoop.OnComponentDestroyed(this);
            if (_gameObject != null)
                _gameObject.RemoveComponent(this);
            base.DestroyNow();
        }
    }
}
