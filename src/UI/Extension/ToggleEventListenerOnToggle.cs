/*
 * Drives a Toggle from toggle events, using per-entry rules for what an on event and an off event
 * do to it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.UI.Extension
{
	/// <summary>
	/// NONE leaves the toggle untouched, while ON and OFF set isOn to true or false.
	/// </summary>
	[System.Serializable]
	public enum EToggleBehavior : byte { NONE, ON, OFF }

	[RequireComponent(typeof(Toggle))]
	public class ToggleEventListenerOnToggle : ToggleEventListener<Toggle, EventTypeListenerToggleBehaviour>
	{
		protected override void ExecuteOnBehaviour(EventTypeListenerToggleBehaviour eventTypeListener)
		{
			if(!eventTypeListener.OnBehavior.Equals(EToggleBehavior.NONE))
			{
				// Changing isOn raises this Toggle's onValueChanged, so a ToggleEventDispatcher on
				// the same object would rebroadcast it.
				_target.isOn = eventTypeListener.OnBehavior.Equals(EToggleBehavior.ON);
            }
        }

		protected override void ExecuteOffBehaviour(EventTypeListenerToggleBehaviour eventTypeListener)
		{
			if (!eventTypeListener.OffBehavior.Equals(EToggleBehavior.NONE))
			{
				_target.isOn = eventTypeListener.OffBehavior.Equals(EToggleBehavior.ON);
			}
        }
	}
}
