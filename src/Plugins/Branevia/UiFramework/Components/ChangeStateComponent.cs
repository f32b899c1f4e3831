/*
 * Turns a click on a button or toggle into a UIManager state change, requesting the last
 * remembered target state and context. The target starts as the serialized state and then follows
 * any state from the possible list that the manager enters. Optional flags can re-request the
 * state on enable, or replay a click on this object's click handlers when a matching state is
 * entered. Another flag keeps a grouped toggle in step with the active states every frame.
 */
namespace Branevia.UI.Base.Components
{
    using System.Collections.Generic;
    using Data;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class ChangeStateComponent : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private string _state;
        [SerializeField] private UIContext _context;
        [SerializeField] private List<string> _possibleStateList;
        [SerializeField] private bool _dispatchClick;
        [SerializeField] private bool _dispatchOnEnable;
        [SerializeField] private bool _forceStateSync;

        private string _lastState;
        private UIContext _lastContext;
        private Toggle _toggle;
        private Button _button;

        private void Awake()
        {
            // Either component may be missing. OnPointerClick treats a missing toggle, or a
            // missing button, as permission to act.
            _button = GetComponent<Button>();
            _toggle = GetComponent<Toggle>();
            AddListeners();
            _lastState = _state;
            _lastContext = _context;
        }

        private void OnDestroy()
        {
            RemoveListeners();
        }

        private void OnEnable()
        {
            if (!_dispatchOnEnable)
            {
                return;
            }

            if (UIManager.Instance.CurrentStates.Count > 0)
            {
                UIManager.Instance.ChangeState(_lastState, pUiContext: _lastContext);
            }
        }

        /// <summary>
        /// Fix an issue with toggle groups. 
        /// When using this to change states with Toggles occasionally the state being changed changes back to the propper state quickly
        /// </summary>
        private void Update()
        {
            // Returns early when the toggle's on flag already matches whether the remembered state
            // is active.
            if (!_forceStateSync || _toggle == null || _toggle.group == null || UIManager.Instance.CurrentStates.Contains(_lastState) == _toggle.isOn)
            {
                return;
            }

            if (_toggle.isOn)
            {
                // The toggle is on while its state is not active, so the whole group is cleared.
                _toggle.group.SetAllTogglesOff();
            }
            else
            {
                // The toggle is off while its state is active, so it is switched on.
                _toggle.isOn = !_toggle.isOn;
            }
        }

        private void AddListeners()
        {
            UIManager.Instance.OnAfterViewStateChange += AfterViewStateChange;
        }

        private void RemoveListeners()
        {
            UIManager.Instance.OnAfterViewStateChange -= AfterViewStateChange;
        }

        private void AfterViewStateChange(string pFromState, string pToState, int pLayer, UIContext pUiContext)
        {
            if (this == null)
            {
                RemoveListeners();
            }

            // Entering a listed state makes it, together with its context, the one the next click
            // requests.
            if (_possibleStateList.Contains(pToState))
            {
                _lastState = pToState;
                _lastContext = pUiContext;
            }


            // A click is replayed only when the object is active, the new state is the serialized
            // one or a listed one, and click dispatch is enabled.
            if (!gameObject.activeInHierarchy || (!_state.Equals(pToState) && !_possibleStateList.Contains(pToState)) || !_dispatchClick)
            {
                return;
            }

            // The handlers found include this component, so its own OnPointerClick runs as well.
            var eventHandlers = GetComponents<IPointerClickHandler>();
            if (eventHandlers == null || eventHandlers.Length <= 0)
            {
                return;
            }

            var eventData = new PointerEventData(FindObjectOfType(typeof(EventSystem)) as EventSystem)
            {
                button = PointerEventData.InputButton.Left
            };

            foreach (var eventHandler in eventHandlers)
            {
                eventHandler.OnPointerClick(eventData);
            }
        }

        public void OnPointerClick(PointerEventData pEventData)
        {
            if (pEventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            // Acts for a toggle that is on and interactable. With no toggle, it acts when there is
            // no button or the button is interactable.
            if (_toggle != null && _toggle.isOn && _toggle.IsInteractable() || (_toggle == null && (_button == null || _button.IsInteractable())))
            {
                UIManager.Instance.ChangeState(_lastState, pUiContext: _lastContext);
            }
        }
    }
}
