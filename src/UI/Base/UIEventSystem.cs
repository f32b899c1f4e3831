/*
 * String-keyed event bus that keeps one multicast delegate per event type and invokes it
 * synchronously when that type is dispatched.
 */
using System.Collections.Generic;

namespace Branevia.UI.Base
{
	public class UIEventSystem
	{
		public delegate void UIEventListener(string eventType, params object[] evtParams);

		private readonly Dictionary<string, UIEventListener> _eventMap;

		/// <summary>
		/// Private constructor: in this code the shared instance is obtained through
		/// Singleton&lt;UIEventSystem&gt;.Instance.
		/// </summary>
		private UIEventSystem()
		{
			_eventMap = new Dictionary<string, UIEventListener>();
		}

		public void AddEventListener(string eventType, UIEventListener listener)
		{
			if (!_eventMap.ContainsKey(eventType))
			{
				_eventMap[eventType] = listener;
			}
			else
			{
				// Appends to the delegate chain, so adding the same listener twice makes it fire
				// twice per dispatch.
				_eventMap[eventType] += listener;
			}
		}

		public void RemoveEventListener(string eventType, UIEventListener listener)
		{
			if (_eventMap.ContainsKey(eventType))
			{
				// Removing the last listener leaves a null value under the key rather than
				// deleting it, and a later add simply replaces that null.
				_eventMap[eventType] -= listener;
			}
		}

		public void DispatchEvent(string eventType, params object[] evtParams)
		{
			// An unknown event type or a null chain leaves listener null, so the dispatch does
			// nothing.
			_eventMap.TryGetValue(eventType, out var listener);
			if (listener != null)
			{
				listener(eventType, evtParams);
			}
		}
	}
}
