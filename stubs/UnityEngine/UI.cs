// Stand-in for the Unity engine (not the engine): the UnityEngine.UI controls that scripts use.
namespace UnityEngine.UI
{
    using System;
    using EventSystems;
    using Events;

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool _interactable = true;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        /// <summary>
        /// Returns only the stored flag, unlike Unity's Selectable, which also returns false when a
        /// parent CanvasGroup blocks interaction.
        /// </summary>
        public bool IsInteractable()
        {
            return _interactable;
        }
    }

    public class Button : Selectable
    {
    }

    public class Dropdown : Selectable
    {
    }

    public class Text : MonoBehaviour
    {
        [SerializeField] private string _text;

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }
    }

    /// <summary>
    /// Setting isOn to a new value invokes onValueChanged; in a group, turning one on turns the others off.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private ToggleGroup _group;
        [SerializeField] private bool _isOn;

        public ToggleGroup group
        {
            get { return _group; }
            set { _group = value; }
        }

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                _isOn = value;
                if (value && _group != null)
                {
                    _group.TurnOthersOff(this);
                }
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// A click flips the toggle, but leaves an on toggle in a group on.
        /// </summary>
        public void OnPointerClick(PointerEventData pEventData)
        {
            // An on toggle in a group ignores clicks here because this stub's ToggleGroup has no
            // allowSwitchOff setting, unlike Unity's, which can let a click switch such a toggle
            // off.
            if (pEventData.button == PointerEventData.InputButton.Left && IsInteractable() && !(_isOn && _group != null))
            {
                isOn = !_isOn;
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal void TurnOthersOff(Toggle pToggle)
        {
            foreach (var gameObject in Host.Objects.ToArray())
            {
                foreach (var toggle in gameObject.GetComponents<Toggle>())
                {
                    if (toggle != pToggle && toggle.group == this && toggle.isActiveAndEnabled)
                    {
                        toggle.isOn = false;
                    }
                }
            }
        }

        public void SetAllTogglesOff()
        {
            TurnOthersOff(null);
        }
    }
}
