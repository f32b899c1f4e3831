/*
 * Lets callers start and stop coroutines without a behaviour of their own by routing both calls
 * through one hidden MonoBehaviour. The Proxy getter builds its GameObject on first use and marks
 * it DontDestroyOnLoad so scene loads leave it alone. Because the null check uses Unity's
 * comparison, a destroyed proxy is rebuilt on the next call.
 */
namespace Branevia.Util
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Runs coroutines for objects that can't run their own, such as inactive views waiting out a delay.
    /// </summary>
    public static class EventProxy
    {
        private class EventProxyBehaviour : MonoBehaviour
        {
        }

        private static EventProxyBehaviour _proxy;

        private static EventProxyBehaviour Proxy
        {
            get
            {
                if (_proxy == null)
                {
                    var proxyObject = new GameObject("EventProxy");
                    Object.DontDestroyOnLoad(proxyObject);
                    _proxy = proxyObject.AddComponent<EventProxyBehaviour>();
                }
                return _proxy;
            }
        }

        public static Coroutine StartCoroutine(IEnumerator pRoutine)
        {
            return Proxy.StartCoroutine(pRoutine);
        }

        public static void StopCoroutine(Coroutine pCoroutine)
        {
            Proxy.StopCoroutine(pCoroutine);
        }
    }
}
