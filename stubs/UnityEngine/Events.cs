// Stand-in for the Unity engine (not the engine): UnityEngine.Events.
namespace UnityEngine.Events
{
    using System;
    using System.Collections.Generic;

    public delegate void UnityAction<T0>(T0 pArgument);

    public delegate void UnityAction<T0, T1>(T0 pFirst, T1 pSecond);

    [Serializable]
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> pListener)
        {
            _listeners.Add(pListener);
        }

        public void RemoveListener(UnityAction<T0> pListener)
        {
            _listeners.Remove(pListener);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        /// <summary>
        /// Calls the listeners it had when the call began, even if a listener changes them.
        /// </summary>
        public void Invoke(T0 pArgument)
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener(pArgument);
            }
        }
    }
}
