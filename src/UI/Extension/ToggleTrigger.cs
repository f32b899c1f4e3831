/*
 * Mirrors a Toggle's isOn value into an Animator bool parameter named isOn. Awake needs both
 * components on the same object and removes itself if either is missing. If the parameter does not
 * exist, it only logs an error. Updates come from the Toggle's onValueChanged callback plus a
 * per-frame poll against the Animator's current bool.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.UI.Extension
{
	public class ToggleTrigger : MonoBehaviour
	{
        private Toggle _toggle;
		private Animator _animator;
		/// <summary>
		/// Hashed once and shared by all instances, so no string lookup is needed each frame.
		/// </summary>
		private static readonly int _animatorParamIsOn = Animator.StringToHash("isOn");

        private void Awake()
		{
			_toggle = GetComponent<Toggle>();
			if (_toggle == null)
			{
				Debug.LogError("Unable to find a Toggle");
				Destroy(this);
				return;
			}

			_animator = GetComponent<Animator>();
			if(_animator == null)
			{
				Debug.LogError("Unable to find a Animator");
				Destroy(this);
				return;
			}

			bool wasFound = false;
			var paramCount = _animator.parameterCount;
			for(var i = 0; i < paramCount; i++)
			{
				if (_animator.GetParameter(i).name.Equals("isOn"))
				{
					wasFound = true;
                    break;
				}
			}

			if(!wasFound)
			{
                Debug.LogError("Could not find IsOn parameter on animator");
			}

			_toggle.onValueChanged = _toggle.onValueChanged ?? new Toggle.ToggleEvent();
			_toggle.onValueChanged.AddListener(OnValueChanged);
		}

		private void Update()
		{
			// Nothing is read or written before the Animator is initialized. The poll retries
			// every frame, so a change made earlier is applied once initialization completes.
			if (_animator.isInitialized)
            {
                var isOn = _toggle.isOn;
                if (isOn != _animator.GetBool(_animatorParamIsOn))
                {
                    OnValueChanged(isOn);
                }
            }
		}

		private void OnValueChanged(bool isOn)
		{
			if (_animator.isInitialized && _animator.GetBool(_animatorParamIsOn) != isOn)
			{
                _animator.SetBool(_animatorParamIsOn, isOn);
			}
		}
	}
}
