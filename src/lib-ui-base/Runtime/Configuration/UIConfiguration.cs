/*
 * Turns the serialized state map and default-state list into UI manager setup when the component
 * starts. Start finds every AbstractView in the scene, disabled ones included, registers each
 * mapped state under its layer, binds each view to the manager and passes the cooldown and
 * transition-blocking settings on. When views are forced active, applying the default states waits
 * until OnVisibilityChange has seen every found view hidden. Otherwise the defaults are applied
 * straight from Start. The remaining query methods flatten the state map into layer and state
 * lists.
 */
using System;
using System.Collections.Generic;
using Branevia.Pattern.Singleton;
using Branevia.UI.Debugger.State;
using Branevia.Util;
using UnityEngine;

namespace Branevia.UI.Base.Config {
   public class UIConfiguration : MonoBehaviour {
      /// <summary>
      /// Set by SetDefaultState; Start checks it and subscribes to visibility events only while the
      /// defaults have not yet been applied.
      /// </summary>
      private bool _initialStateSet;

      [SerializeField] private List<DefaultStateEntry> _defaultState;
      public List<DefaultStateEntry> DefaultState { 
         get { return _defaultState; }
         set { _defaultState = value; }
      }

      [SerializeField] private List<StateEntry> _stateMap;
      public List<StateEntry> StateMap {
         get { return _stateMap;}
         set { _stateMap = value; }
      }

      [SerializeField] private bool _forceActiveViews;
      public bool ForceActiveViews {
         get { return _forceActiveViews; }
         set { _forceActiveViews = value; }
      }

      [SerializeField] private float _stateChangeCooldown;
      public float StateChangeCooldown {
         get { return _stateChangeCooldown; }
         set { _stateChangeCooldown = value; }
      }

      [SerializeField] private bool _blockStateChangeDuringTransitions;
      public bool BlockStateChangeDuringTransitions {
         get { return _blockStateChangeDuringTransitions; }
         set { _blockStateChangeDuringTransitions = value; }
      }

      /// <summary>
      /// Views found at Start, counting disabled ones; the defaults fire once the hidden set
      /// reaches this count.
      /// </summary>
      private int _abstractViewCount;
      private readonly HashSet<AbstractView> _hiddenViewSet = new HashSet<AbstractView>();

      internal void Start() {
         List<AbstractView> viewList = new List<AbstractView>();
         GameObjectUtils.FindObjectsOfTypeIncludeDisabled(viewList);

         _abstractViewCount = viewList.Count;
         // RegisterState is called once per listing, so a state listed under two entries is
         // registered twice.
         foreach (StateEntry entry in _stateMap) {
            foreach (string state in entry.StateList) {
               UIManager.Instance.RegisterState(entry.Layer, state);
            }
         }

         for (int i = 0; i < viewList.Count; i++) {
            // With forced activation, every view is switched on whatever its saved active flag.
            if (_forceActiveViews) {
               if (!_initialStateSet) {
                  if(_stateMap.Count > 0) { //No point in hiding a view if there is no state to go back to
                     viewList[i].OnVisibilityChange += OnVisibilityChange;
                  }
               }

               viewList[i].gameObject.SetActive(true);
            }

            viewList[i].BindManager();
         }

         // Without forced views, or with none found, no hide events would ever trigger the
         // defaults, so they are applied here.
         if (!_forceActiveViews || viewList.Count == 0) {
            SetDefaultState();
         }

         // A zero cooldown leaves the manager's setting untouched, while the blocking flag is
         // passed on every Start.
         if (_stateChangeCooldown != 0) {
            UIManager.Instance.SetStateChangeCooldown(_stateChangeCooldown);
         }

         UIManager.Instance.SetBlockStateChangeDuringTransitions(_blockStateChangeDuringTransitions);
      }

      private void SetDefaultState() {
         if (Singleton<UIDebugStateManager>.Instance.IsDebugEnabled(EUIDebugState.ConfigurationLoad)) {
            Debug.LogWarningFormat("Trying to set default states");
         }

         // Entries are applied in list order; an entry holding the empty state name is skipped,
         // which leaves its layer without a default.
         _initialStateSet = true;
         foreach (DefaultStateEntry entry in _defaultState) {
            if (entry.State != StateEntry.EmptyStateName) {
               UIManager.Instance.ChangeState(entry.State);
            }
         }
      }

      private void OnVisibilityChange(AbstractView pView, bool pVisible) {
         if (Singleton<UIDebugStateManager>.Instance.IsDebugEnabled(EUIDebugState.ConfigurationLoad)) {
            Debug.LogWarningFormat("View {0} set as {1}", pView.gameObject.name, pVisible);
            Debug.LogWarningFormat("View count {0} hidden views {1}", _abstractViewCount, _hiddenViewSet.Count);
         }

         // Only hides count toward the total; becoming visible again removes nothing from the set.
         if (pVisible) {
            return;
         }

         // Unsubscribing makes each view report at most once.
         pView.OnVisibilityChange -= OnVisibilityChange;
         // Children, inactive ones included, count as hidden with their parent, and the set drops
         // duplicates. Example: a parent with two child views, 3 views in all, hides; the set
         // reaches 3 and the defaults are applied.
         AbstractView[] abstractViewArray = pView.GetComponentsInChildren<AbstractView>(true);
         foreach (AbstractView abstractView in abstractViewArray) {
            _hiddenViewSet.Add(abstractView);
         }

         _hiddenViewSet.Add(pView);

         if(_abstractViewCount == _hiddenViewSet.Count) {
            SetDefaultState();
         }
      }

      /// <summary>
      /// One value per map entry, so a layer used by two entries appears twice.
      /// </summary>
      public List<int> GetPossibleLayers() {
         List<int> possibleLayer = new List<int>();
         foreach (StateEntry entry in StateMap) {
            possibleLayer.Add(entry.Layer);
         }

         return possibleLayer;
      }

      public List<string> GetAllPossibleStates() {
         // The empty state name leads the list, so a picker can offer "no state" ahead of the
         // mapped ones.
         List<string> stateList = new List<string>() {StateEntry.EmptyStateName};
         stateList.AddRange(GetPossibleStates());
         return stateList;
      }
      public List<string> GetPossibleStates() {
         List<string> possibleStates = new List<string>();
         foreach (StateEntry entry in StateMap) {
            possibleStates.AddRange(entry.StateList);
         }

         return possibleStates;
      }

      /// <summary>
      /// States from every entry on the given layer; an unknown layer gives an empty list.
      /// </summary>
      public List<string> GetPossibleStatesInLayer(int pLayer) {
         List<string> possibleStates = new List<string>();
         foreach (StateEntry entry in StateMap) {
            if (entry.Layer == pLayer) {
               possibleStates.AddRange(entry.StateList);
            }
         }

         return possibleStates;
      }
      public List<string> GetAllPossibleStatesInLayer(int pLayer) {
         List<string> stateList = new List<string>() {StateEntry.EmptyStateName};
         stateList.AddRange(GetPossibleStatesInLayer(pLayer));
         return stateList;
      }
   }
}
