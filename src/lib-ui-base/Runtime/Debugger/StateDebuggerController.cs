/*
 * Drives the state debugger view from UI manager data. The constructor subscribes to state-change
 * events, and DisableController removes that subscription. After each state change, while the view
 * is visible, it rebuilds one row per non-negative layer listing that layer's states and marking
 * the active one. ShowMe and HideMe enter the debug state or disable the debug layer.
 */
using System.Collections.Generic;
using Branevia.UI.Base;
using Branevia.UI.Base.Data;

namespace Branevia.UI.Debugger {
   internal class StateDebuggerController : BaseController {
      public StateDebuggerController() {
         AddListeners();
      }

      private StateDebuggerView _localView {
         // Null when the first registered view is not a StateDebuggerView.
         get { return _view[0] as StateDebuggerView; }
      }

      public override void DisableController() {
         base.DisableController();
         RemoveListeners();
      }

      private void AddListeners() {
         UIManager.Instance.OnAfterViewStateChange += AfterViewStateChange;
      }

      private void RemoveListeners() {
         UIManager.Instance.OnAfterViewStateChange -= AfterViewStateChange;
      }

      internal override void RegisterView(AbstractView pView) {
         // Adds the debug state once, so the debugger view shows whenever that state is entered.
         if (!pView.Configuration.ShowOnStateList.Contains(UIManager.Instance.DebugState)) {
            pView.Configuration.ShowOnStateList.Add(UIManager.Instance.DebugState);
         }

         base.RegisterView(pView);
      }

      private void AfterViewStateChange(string previousState, string currentState, int layer, UIContext pUiContext) {
         // A hidden debugger skips rebuilding; OnHide has already cleared its layers.
         if (ViewVisible) {
            PopulateView();
         }
      }

      public override void OnHide(AbstractView pView) {
         ClearView();
      }

      private void ClearView() {
         _localView.ClearLayers();
      }

      public override void OnShow(AbstractView pView) {
      }

      private void PopulateView() {
         Dictionary<string, int> stateMap = UIManager.Instance.PossibleStateMap;
         // PossibleStateMap maps state to layer, so distinct values give the layer set.
         HashSet<int> layerSet = new HashSet<int>(stateMap.Values);
         List<string> currentList = UIManager.Instance.CurrentStates;
         foreach (int layer in layerSet) {
            if (layer < 0) {
               continue;
            }

            List<string> possibleStates = PossibleStates(layer, stateMap);
            // Stays -1 when no current state is in this layer. Example: current states are "Menu"
            // and "Hud", and layer 1 holds "Hud" and "Pause", so the index is 1 ("Hud").
            int enabledIndex = -1;
            foreach (string currentState in currentList) {
               enabledIndex = possibleStates.IndexOf(currentState);
               if (enabledIndex >= 0) {
                  break;
               }
            }

            _localView.CreateLayer(layer, "Layer " + layer, possibleStates, enabledIndex);
         }
      }

      private List<string> PossibleStates(int layer, Dictionary<string, int> possibleStateMap) {
         List<string> stateList = new List<string>();
         foreach (KeyValuePair<string, int> pair in possibleStateMap) {
            if (pair.Value == layer) {
               stateList.Add(pair.Key);
            }
         }

         return stateList;
      }

      internal void ShowMe() {
         UIManager.Instance.ChangeState(UIManager.Instance.DebugState);
      }

      internal void HideMe() {
         UIManager.Instance.DisableLayer(UIManager.Instance.DebugLayer);
      }
   }
}
