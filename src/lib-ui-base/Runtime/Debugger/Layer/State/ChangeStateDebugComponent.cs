/*
 * When its toggle turns on, asks UIManager to change to the state name set by Config.
 */
using Branevia.UI.Base;

namespace Branevia.UI.Debugger.Layer.State {
   internal class ChangeStateDebugComponent : StateDebugComponent<string> {
      protected override void OnToggleStateChangedEvent(bool toggleState) {
         if (toggleState) {
            UIManager.Instance.ChangeState(_stateIndex);
         }
      }
   }
}
