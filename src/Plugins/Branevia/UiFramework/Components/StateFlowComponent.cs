/*
 * Sends the UI to one of several configured target states on a left click, preferring the target
 * that was left most recently. Every manager state change increments a counter. For the state just
 * left, it records that count and the context the state had been entered with. A click collects
 * the target lists of every flow whose source list contains a current state. It then requests the
 * candidate with the highest recorded count, restoring that candidate's saved context.
 */
namespace Branevia.UI.Base.Components
{
    using System.Collections.Generic;
    using Config;
    using Data;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class StateFlowComponent : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private List<StateFlow> _stateFlowList;

        /// <summary>
        /// Increases once per state change, which gives the states a recency order.
        /// </summary>
        private int _stateChangeCount;
        private Dictionary<string, KeyValuePair<int, UIContext>> _stateChangeMap;
        private readonly Dictionary<string, UIContext> _enteredContextMap = new Dictionary<string, UIContext>();

        private void Awake()
        {
            AddListeners();
            _stateChangeMap = new Dictionary<string, KeyValuePair<int, UIContext>>();
            _stateChangeCount = 0;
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
                return;
            }


            _stateChangeCount++;
            UIContext fromContext;
            // For a state never seen being entered, fromContext keeps its default value.
            _enteredContextMap.TryGetValue(pFromState, out fromContext);
            _enteredContextMap[pToState] = pUiContext;
            _stateChangeMap[pFromState] = new KeyValuePair<int, UIContext>(_stateChangeCount, fromContext);
        }

        public void OnPointerClick(PointerEventData pEventData)
        {
            if (pEventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            var possibleTransitionStateList = new List<string>();

            foreach (var flowState in _stateFlowList)
            {
                // check if the current status needs to be changed
                foreach (string currentState in UIManager.Instance.CurrentStates)
                {
                    // A flow matching several current states adds its targets more than once; the
                    // duplicates do not change which target is chosen.
                    if (flowState.FromStateList.Contains(currentState))
                    {
                        // it is possible to go to the possible states 
                        possibleTransitionStateList.AddRange(flowState.ToStateList);
                    }
                }
            }

            if (possibleTransitionStateList.Count == 0)
            {
                Debug.LogError("Could not find a state to go to");
                return;
            }

            string nextState = possibleTransitionStateList[0];

            // make sure we properly set the default value
            int largestStateCount = _stateChangeMap.ContainsKey(nextState) ? _stateChangeMap[nextState].Key : 0;

            // search for the newest state to go
            foreach (var possibleState in possibleTransitionStateList)
            {
                if (!_stateChangeMap.ContainsKey(possibleState))
                {
                    continue;
                }

                // With candidate A left at count 3 and candidate B left at count 5, B replaces A.
                if (_stateChangeMap[possibleState].Key > largestStateCount)
                {
                    largestStateCount = _stateChangeMap[possibleState].Key;
                    nextState = possibleState;
                }
            }

            // A candidate that was never left has no entry and is requested with a null context.
            UIManager.Instance.ChangeState(nextState, pUiContext: _stateChangeMap.ContainsKey(nextState) ? _stateChangeMap[nextState].Value : null);
        }
    }
}
