/*
 * Debug row for one UI layer. It shows a title, a toggle that disables the layer, and one toggle
 * per state, cloned from a hidden state template. Clones are cached by state name and reused
 * across Config calls. ClearStates hides them without destroying them. Awake destroys this
 * component if any serialized reference is missing.
 */
using System.Collections.Generic;
using Branevia.UI.Debugger.Layer.State;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.UI.Debugger.Layer {
   internal class LayerDebugComponent : MonoBehaviour {
      [SerializeField] private Text _titleText;
      [SerializeField] private DisableLayerDebugComponent _disableLayerDebugComponent;
      [SerializeField] private ChangeStateDebugComponent _changeStateDebugComponent;

      /// <summary>
      /// Keyed by state name, so a name repeated in the state list reuses one toggle.
      /// </summary>
      private readonly Dictionary<string, ChangeStateDebugComponent>
         _changeStateComponentMap = new Dictionary<string, ChangeStateDebugComponent>();

      private void Awake() {
         if (_changeStateDebugComponent == null) {
            Debug.LogError("State template not serialized");
            Destroy(this);
            return;
         }

         if (_titleText == null) {
            Debug.LogError("Title not serialized");
            Destroy(this);
            return;
         }

         if (_disableLayerDebugComponent == null) {
            Debug.LogError("Disable template not serialized");
            Destroy(this);
            return;
         }

         _titleText.gameObject.SetActive(true);
         _disableLayerDebugComponent.gameObject.SetActive(true);
         // The template stays inactive, and only its clones are shown.
         _changeStateDebugComponent.gameObject.SetActive(false);
      }

      public void Config(int layer, string title, List<string> stateList, int enabledIndex) {
         _titleText.text = title;
         // Any enabledIndex below zero, such as -1, marks the layer as disabled and turns that
         // toggle on.
         _disableLayerDebugComponent.Config(layer, "Layer " + layer, enabledIndex < 0);
         _disableLayerDebugComponent.gameObject.SetActive(true);

         // Toggles for states missing from this list keep their earlier visibility, so call
         // ClearStates first to hide stale ones.
         for (int i = 0; i < stateList.Count; i++) {
            if (!_changeStateComponentMap.ContainsKey(stateList[i])) {
               ChangeStateDebugComponent stateDebugComponent =
                  Instantiate<ChangeStateDebugComponent>(_changeStateDebugComponent);
               // Parenting with worldPositionStays false puts the clone in the template's
               // container with local layout values.
               stateDebugComponent.gameObject.transform.SetParent(_changeStateDebugComponent.transform.parent, false);
               _changeStateComponentMap[stateList[i]] = stateDebugComponent;
            }

            _changeStateComponentMap[stateList[i]].gameObject.SetActive(true);
            // The state name serves as both the value and the label. Only the toggle at
            // enabledIndex is switched on; for example, with index 2 only the third state's toggle
            // is on.
            _changeStateComponentMap[stateList[i]].Config(stateList[i], stateList[i], i == enabledIndex);
         }
      }

      public void ClearStates() {
         foreach (ChangeStateDebugComponent stateComponent in _changeStateComponentMap.Values) {
            stateComponent.gameObject.SetActive(false);
         }
      }
   }
}
