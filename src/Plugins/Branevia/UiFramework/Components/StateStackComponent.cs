/*
 * Keeps a back-navigation history. Each state change that leaves a listed state pushes that state
 * together with the context it was entered with. A left click pops the newest entry and requests
 * it. The change caused by going back matches the popped entry, so it is not pushed again. The
 * history is cleared whenever the component is disabled.
 */
namespace Branevia.UI.Base.Components
{
    using System.Collections.Generic;
    using Data;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class StateStackComponent : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// A pair of nulls that marks both an empty stack and the absence of a pending pop.
        /// </summary>
        private static readonly KeyValuePair<string, UIContext> _defaultContext = new KeyValuePair<string, UIContext>();
        private Stack<KeyValuePair<string,UIContext>> _stateQueue;
        private KeyValuePair<string, UIContext> _lastRemovedState = _defaultContext;
        private readonly Dictionary<string, UIContext> _enteredContextMap = new Dictionary<string, UIContext>();
        [SerializeField] private List<string> _possibleStateList;

        private void Awake()
        {
            AddListeners();
            // The 10 is only the starting capacity, not a limit.
            _stateQueue = new Stack<KeyValuePair<string, UIContext>>(10);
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
                //used to remove dead objects.
                RemoveListeners();
            }

            var pair = new KeyValuePair<string, UIContext>(pToState, pUiContext);
            UIContext fromContext;
            _enteredContextMap.TryGetValue(pFromState, out fromContext);
            _enteredContextMap[pToState] = pUiContext;

            // Skips the push when the state left is not listed, or when this change returns to the
            // entry just popped. Either way the marker is reset, so it matches only one change.
            if (!_possibleStateList.Contains(pFromState) || pair.Equals(_lastRemovedState))
            {
                _lastRemovedState = _defaultContext;
                return;
            }

            _stateQueue.Push(new KeyValuePair<string, UIContext>(pFromState, fromContext));
        }

        public void OnPointerClick(PointerEventData pEventData)
        {
            if (pEventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            var pair = Pop();

            // An empty stack yields the marker, so the click does nothing.
            if( !_defaultContext.Equals( pair ) )
            {
                UIManager.Instance.ChangeState(pair.Key, pUiContext: pair.Value);
            }
        }

        private KeyValuePair<string, UIContext> Pop()
        {
            if (_stateQueue.Count == 0)
            {
                _lastRemovedState = _defaultContext;
                return _lastRemovedState;
            }

            _lastRemovedState = _stateQueue.Pop();
            return _lastRemovedState;
        }

        private void OnDisable()
        {
            _stateQueue.Clear();
        }
    }
}
