// Stand-in for the Unity engine (not the engine): GameObject, its components, children and activation.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _keptOnLoad;

        public GameObject(string pName)
        {
            name = pName;
            Host.Objects.Add(this);
            AddComponent(typeof(Transform));
        }

        public Transform transform
        {
            get { return (Transform) _components[0]; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return !_destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool pValue)
        {
            if (_activeSelf != pValue)
            {
                _activeSelf = pValue;
                RefreshTree();
            }
        }

        /// <summary>
        /// Runs Awake, OnEnable and OnDisable where the activation of this object and its children asks for them.
        /// </summary>
        internal void RefreshTree()
        {
            foreach (var component in _components.ToArray())
            {
                component.Refresh();
            }
            foreach (var child in transform._children.ToArray())
            {
                child.gameObject.RefreshTree();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T) AddComponent(typeof(T));
        }

        public Component AddComponent(Type pType)
        {
            foreach (RequireComponent requirement in pType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(requirement.Type) == null)
                {
                    AddComponent(requirement.Type);
                }
            }
            var component = CreateComponent(pType);
            Serialization.FillDefaults(component, 0);
            component.Refresh();
            return component;
        }

        private Component CreateComponent(Type pType)
        {
            var component = (Component) Activator.CreateInstance(pType, true);
            component._gameObject = this;
            _components.Add(component);
            return component;
        }

        internal void RemoveComponent(Component pComponent)
        {
            pComponent.Kill();
            _components.Remove(pComponent);
        }

        public Component GetComponent(Type pType)
        {
            return _components.FirstOrDefault(pComponent => pType.IsInstanceOfType(pComponent) && !pComponent._destroyed);
        }

        public T GetComponent<T>()
        {
            return (T) (object) GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            return _components.Where(pComponent => !pComponent._destroyed).OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool pIncludeInactive)
        {
            var result = new List<T>();
            if (pIncludeInactive || activeInHierarchy)
            {
                result.AddRange(GetComponents<T>());
            }
            foreach (var child in transform._children)
            {
                result.AddRange(child.gameObject.GetComponentsInChildren<T>(pIncludeInactive));
            }
            return result.ToArray();
        }

        internal GameObject CloneTree(Dictionary<Object, Object> pMap, Transform pParent)
        {
            var clone = new GameObject(name);
            clone._activeSelf = pParent != null && _activeSelf;
            clone.transform.SetParent(pParent, false);
            pMap[this] = clone;
            pMap[transform] = clone.transform;
            foreach (var component in _components.Skip(1))
            {
                pMap[component] = clone.CreateComponent(component.GetType());
            }
            foreach (var child in transform._children)
            {
                child.gameObject.CloneTree(pMap, clone.transform);
            }
            return clone;
        }

        internal void DestroyTree()
        {
            _destroyed = true;
            // In this stub the object leaves its parent at once; in Unity a destroyed child stays
            // under its parent until the deferred destruction after the current Update loop.
            transform.SetParent(null, false);
            foreach (var child in transform._children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            foreach (var component in _components)
            {
                component.Kill();
            }
            Host.Objects.Remove(this);
        }
    }
}
