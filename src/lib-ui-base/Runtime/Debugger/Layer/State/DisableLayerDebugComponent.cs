/*
 * When its toggle turns on, asks UIManager to disable the layer number set by Config.
 */
using Branevia.UI.Base;

namespace Branevia.UI.Debugger.Layer.State {
   internal class DisableLayerDebugComponent : StateDebugComponent<int> {
      protected override void OnToggleStateChangedEvent(bool toggleState) {
         if (toggleState) {
            UIManager.Instance.DisableLayer(_stateIndex);
         }
      }
   }
}
