/*
 * Generic base for components that react to toggle events on the shared UIEventSystem. Awake
 * subscribes OnToggleEvent to every non-empty event type in _eventList and resolves the target
 * component T, and OnDestroy unsubscribes those same entries. When a dispatched event carries a
 * bool first parameter, each entry whose type matches gets the subclass's on or off behaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using Branevia.Pattern.Singleton;
using Branevia.UI.Base;

namespace Branevia.UI.Extension
{
	public abstract class ToggleEventListener<T, TL> : MonoBehaviour where TL : EventTypeListener
	{
		/// <summary>
		/// Set in the Inspector. Two entries with the same type subscribe twice, so one dispatch
		/// runs both entries twice.
		/// </summary>
		[SerializeField]
		public List<TL> _eventList;
		protected T _target;
		private UIEventSystem _eventSystem;
        

        #region Monobehaviour
		private void Awake()
		{
			_eventSystem = Singleton<UIEventSystem>.Instance;
			// Listeners are added before the target is checked. If T is missing, Destroy(this)
			// leads to OnDestroy, which removes them again.
			AddEventListeners();

			_target = GetComponent<T>();
			if (_target == null)
			{
				Debug.LogErrorFormat("Unable to find a {0}", typeof(T).Name);
				Destroy(this);
				return;
			}
		}
        #endregion

        #region Events
        protected void AddEventListeners()
		{
			foreach (var entry in _eventList)
			{
				if (!string.IsNullOrEmpty(entry.EventType))
				{
					_eventSystem.AddEventListener(entry.EventType, OnToggleEvent);
				}
			}
		}

		private void OnDestroy()
		{
			RemoveListeners();
		}

		protected void RemoveListeners()
		{
			foreach (var entry in _eventList)
			{
				if (!string.IsNullOrEmpty(entry.EventType))
				{
					_eventSystem.RemoveEventListener(entry.EventType, OnToggleEvent);
				}
			}
		}
        #endregion

        #region Event Listener
        public void OnToggleEvent(string eventType, params object[] evtParams)
		{
			// A missing or destroyed target makes this component unsubscribe instead of acting.
			if(_target == null)
			{
				RemoveListeners();
				return;
			}
			// Events whose first parameter is not a bool are ignored.
			if (evtParams != null && evtParams[0] != null && evtParams[0] is bool)
			{
				var isOn = (bool)evtParams[0];
				foreach (var entry in _eventList)
				{
					if (entry.EventType == eventType)
						if (isOn)
						{
							ExecuteOnBehaviour(entry);
						}
						else
						{
							ExecuteOffBehaviour(entry);
						}
				}
			}
		}
        #endregion

        #region Abstract Methods
        protected abstract void ExecuteOffBehaviour(TL eventTypeListener);
		protected abstract void ExecuteOnBehaviour(TL eventTypeListener);
        #endregion
        
    }
}
