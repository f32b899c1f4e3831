// Stand-in for the Unity engine (not the engine): Component, Behaviour, MonoBehaviour and Transform, with the
// messages (Awake, OnEnable, OnDisable, OnDestroy) that the engine sends them, found by name through reflection.
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.ExceptionServices;

    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return _gameObject.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>(bool pIncludeInactive)
        {
            return _gameObject.GetComponentsInChildren<T>(pIncludeInactive);
        }

        internal virtual void Refresh()
        {
        }

        internal virtual void Kill()
        {
            _destroyed = true;
        }

        /// <summary>
        /// Calls the parameterless method of that name, whatever its access, the most derived one first.
        /// </summary>
        internal void Message(string pName)
        {
            for (var type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                var method = type.GetMethod(pName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (method == null)
                {
                    continue;
                }
                try
                {
                    method.Invoke(this, null);
                }
                catch (TargetInvocationException exception)
                {
                    // The inner exception is rethrown with its original stack trace, so a throwing
                    // message stops whatever triggered it; Unity instead logs such an exception
                    // and carries on.
                    ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                }
                return;
            }
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool _enabled = true;
        private bool _enableSent;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; Refresh(); }
        }

        public bool isActiveAndEnabled
        {
            get { return !_destroyed && _enabled && gameObject.activeInHierarchy; }
        }

        internal override void Refresh()
        {
            if (_destroyed)
            {
                return;
            }
            if (!_awoken && gameObject.activeInHierarchy)
            {
                _awoken = true;
                Message("Awake");
            }
            if (_destroyed || _enableSent == isActiveAndEnabled)
            {
                return;
            }
            _enableSent = isActiveAndEnabled;
            if (!gameObject.activeInHierarchy)
            {
                Host.Coroutines.RemoveAll(pCoroutine => pCoroutine._owner == this);
            }
            Message(_enableSent ? "OnEnable" : "OnDisable");
        }

        internal override void Kill()
        {
            if (_enableSent)
            {
                _enableSent = false;
                Message("OnDisable");
            }
            if (_awoken)
            {
                Message("OnDestroy");
            }
            Host.Coroutines.RemoveAll(pCoroutine => pCoroutine._owner == this);
            base.Kill();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator pRoutine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogErrorFormat("Coroutine couldn't be started because the the game object '{0}' is inactive!", name);
                return null;
            }
            var coroutine = new Coroutine(this, pRoutine);
            Host.Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine pCoroutine)
        {
            Host.Coroutines.Remove(pCoroutine);
        }
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        /// <summary>
        /// pWorldPositionStays is ignored because this Transform has no position; in Unity it
        /// decides whether the world position or the local one is kept.
        /// </summary>
        public void SetParent(Transform pParent, bool pWorldPositionStays)
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = pParent;
            if (pParent != null)
            {
                pParent._children.Add(this);
            }
            gameObject.RefreshTree();
        }
    }
}
