/*
 * Broadcasts a Toggle's on/off state through the shared UIEventSystem under a serialized event
 * type string, with the new bool as the only parameter. Changes arrive from both the Toggle's
 * onValueChanged callback and a per-frame poll, and the cached _isOn ensures each transition is
 * dispatched once.
 */
using UnityEngine;
using UnityEngine.UI;
using Branevia.Pattern.Singleton;
using Branevia.UI.Base;

namespace Branevia.UI.Extension
{
	[RequireComponent(typeof(Toggle))]
	public class ToggleEventDispatcher : MonoBehaviour
	{

		[SerializeField]
		private string _eventType;

		private UIEventSystem _eventService;
		private Toggle _toggle;
		/// <summary>
		/// Last dispatched state, checked by both the callback and the poll to suppress duplicates.
		/// </summary>
		private bool _isOn;


		private void Awake()
		{
			_eventService = Singleton<UIEventSystem>.Instance;
			_toggle = GetComponent<Toggle>();
			if (_toggle == null)
			{
				Debug.LogError("Unable to find a Toggle");
				return;
			}

			_toggle.onValueChanged = _toggle.onValueChanged ?? new Toggle.ToggleEvent();
			_toggle.onValueChanged.AddListener(OnValueChanged);
			// Seeding from the current value means the starting state is never dispatched, only
			// later changes.
			_isOn = _toggle.isOn;
        }

		private void Update()
		{
			// The poll catches isOn changes that do not raise onValueChanged, such as
			// SetIsOnWithoutNotify.
			var isOn = _toggle.isOn;
			if(isOn != _isOn)
			{
				OnValueChanged(isOn);
			}
		}

		private void OnValueChanged(bool isOn)
		{
			if(_isOn != isOn)
			{
				_isOn = isOn;
				if(isOn)
				{
					_eventService.DispatchEvent(_eventType, true);
				}
				else
				{
					_eventService.DispatchEvent(_eventType, false);
				}
			}
		}
	}
}
