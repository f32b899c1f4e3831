// Stand-in for the Unity engine (not the engine): the base of every engine object, with Destroy, Instantiate and
// Unity's null comparison (a destroyed object equals null).
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    public class Object
    {
        private string _name = "";
        internal bool _destroyed;

        public string name
        {
            get { var component = this as Component; return component != null ? component.gameObject.name : _name; }
            set { var component = this as Component; if (component != null) component.gameObject.name = value; else _name = value; }
        }

        private static Object Live(Object pObject)
        {
            return ReferenceEquals(pObject, null) || pObject._destroyed ? null : pObject;
        }

        public static bool operator ==(Object pFirst, Object pSecond)
        {
            return ReferenceEquals(Live(pFirst), Live(pSecond));
        }

        public static bool operator !=(Object pFirst, Object pSecond)
        {
            return !(pFirst == pSecond);
        }

        public override bool Equals(object pOther)
        {
            return ReferenceEquals(this, pOther) || pOther == null && _destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// In this stub destruction happens at once, whereas Unity delays the actual destruction
        /// until after the current Update loop.
        /// </summary>
        public static void Destroy(Object pObject)
        {
            if (Live(pObject) == null)
            {
                return;
            }
            var gameObject = pObject as GameObject;
            if (gameObject != null)
            {
                gameObject.DestroyTree();
            }
            else
            {
                ((Component) pObject).gameObject.RemoveComponent((Component) pObject);
            }
        }

        /// <summary>
        /// Clones the original's GameObject with its children and components; references inside the cloned
        /// hierarchy point to the clones. The clone of an inactive original is inactive.
        /// </summary>
        public static T Instantiate<T>(T pOriginal) where T : Object
        {
            var source = pOriginal as GameObject ?? ((Component) (Object) pOriginal).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = source.CloneTree(map, null);
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                {
                    Serialization.CopyFields(pair.Key, pair.Value, map);
                }
            }
            clone.SetActive(source.activeSelf);
            return (T) map[pOriginal];
        }

        public static Object FindObjectOfType(Type pType)
        {
            foreach (var gameObject in Host.Objects.ToArray())
            {
                var component = gameObject.activeInHierarchy ? gameObject.GetComponent(pType) : null;
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }

        public static void DontDestroyOnLoad(Object pObject)
        {
            var transform = (pObject as GameObject ?? ((Component) pObject).gameObject).transform;
            while (transform.parent != null)
            {
                transform = transform.parent;
            }
            transform.gameObject._keptOnLoad = true;
        }
    }
}
