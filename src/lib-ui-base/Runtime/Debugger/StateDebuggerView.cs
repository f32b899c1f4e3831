/*
 * Debugger view that builds one LayerDebugComponent per layer number by cloning a hidden template,
 * then caches and reuses the clones. ClearLayers hides every clone. ShowDebug and HideDebug hand
 * off to the controller.
 */
using System.Collections.Generic;
using Branevia.UI.Base;
using Branevia.UI.Debugger.Layer;
using UnityEngine;

namespace Branevia.UI.Debugger {
   internal class StateDebuggerView : BaseView<StateDebuggerController> {
      [SerializeField] private LayerDebugComponent _layerDebugComponent;
      private readonly Dictionary<int, LayerDebugComponent> _layerTemplateMap =
         new Dictionary<int, LayerDebugComponent>();

      protected override void Awake() {
         // The base Awake runs before the template check.
         base.Awake();
         if (_layerDebugComponent == null) {
            Debug.LogError("Layer Template not serialized");
            Destroy(this);
            return;
         }

         _layerDebugComponent.gameObject.SetActive(false);
      }

      public void ClearLayers() {
         foreach (LayerDebugComponent layerDebugComponent in _layerTemplateMap.Values) {
            layerDebugComponent.gameObject.SetActive(false);
         }
      }

      /// <summary>
      /// The clone for a layer is made once. A later call for the same layer, such as layer 3
      /// again, shows and reconfigures the existing row.
      /// </summary>
      public void CreateLayer(int layer, string layerTitle, List<string> stateList, int enabledIndex) {
         if (!_layerTemplateMap.ContainsKey(layer)) {
            LayerDebugComponent layerDebugComponent = Instantiate<LayerDebugComponent>(_layerDebugComponent);
            layerDebugComponent.transform.SetParent(_layerDebugComponent.transform.parent, false);
            _layerTemplateMap[layer] = layerDebugComponent;
         }

         _layerTemplateMap[layer].gameObject.SetActive(true);
         _layerTemplateMap[layer].Config(layer, layerTitle, stateList, enabledIndex);
      }

      public void ShowDebug() {
         Controller.ShowMe();
      }

      public void HideDebug() {
         Controller.HideMe();
      }
   }
}
