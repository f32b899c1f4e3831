/*
 * Base for debug toggles that carry a value of type T. Config sets the value and label, may turn
 * the toggle on, and attaches the subclass handler. Awake checks the references and starts the
 * toggle off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.UI.Debugger.Layer.State {
   internal abstract class StateDebugComponent<T> : MonoBehaviour {
      [SerializeField] private Toggle _stateToggle;
      [SerializeField] private Text _buttonText;

      protected T _stateIndex;

      protected abstract void OnToggleStateChangedEvent(bool toggleState);

      private void Awake() {
         if (_stateToggle == null) {
            Debug.LogError("State Toggle not serialized");
            Destroy(this);
            return;
         }

         if (_buttonText == null) {
            Debug.LogError("State Text not serialized");
            Destroy(this);
            return;
         }

         _stateToggle.isOn = false;
      }

      public void Config(T componentIndex, string componentText, bool stateActive) {
         // Listeners are removed before isOn changes, so Config does not fire the handler itself,
         // and repeated calls do not stack handlers.
         _stateToggle.onValueChanged.RemoveAllListeners();

         _stateIndex = componentIndex;
         _buttonText.text = componentText;
         // Config never turns the toggle off. A toggle already on stays on when stateActive is
         // false.
         if (stateActive) {
            _stateToggle.isOn = true;
         }

         _stateToggle.onValueChanged.AddListener(OnToggleStateChangedEvent);
      }
   }
}
