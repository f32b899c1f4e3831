/*
 * Sets Animator triggers for a Dropdown from pointer and selection events. Bit flags record
 * whether the dropdown is active, pressed or hovered. Each event updates the flags and calls
 * UpdateState, which picks one trigger by priority. When the trigger changes, a coroutine waits
 * until the layer-0 animator state is no longer named after that trigger, then sets it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Branevia.UI.Extension {
   [RequireComponent(typeof(Dropdown))]
   [RequireComponent(typeof(Animator))]
   public class DropdownAnimatorTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
                                          IPointerClickHandler, ISelectHandler {
      /// <summary>
      /// Each flag is a distinct bit, so flags combine in one int. For example, hovered and pressed
      /// together give 2 | 4 = 6.
      /// </summary>
      [Flags]
      private enum DropdownState {
         None = 0,
         DropdownActive = 1,
         PointerOver = 1 << 1,
         PointerDown = 1 << 2,
      }

      private int SetState(DropdownState state) {
         _dropdownState = _dropdownState | (int) state;
         return _dropdownState;
      }

      private int UnsetState(DropdownState state) {
         _dropdownState = _dropdownState & ~(int) state;
         return _dropdownState;
      }

      private bool IssetState(DropdownState state) {
         // True when the bit is set. Every flag is a positive power of two, so the masked result
         // is either 0 or positive.
         return (_dropdownState & (int) state) > 0;
      }

      [SerializeField] private string _active;
      [SerializeField] private string _normal;
      [SerializeField] private string _highlight;
      [SerializeField] private string _pressed;

      private Animator _animator;
      private int _dropdownState;
      private Coroutine _currentCoroutine;
      private string _currentTrigger;

      public DropdownAnimatorTrigger() {
         _dropdownState = (int) DropdownState.None;
      }

      private void Awake() {
         _currentTrigger = "";
         _animator = GetComponent<Animator>();
         _dropdownState = (int) DropdownState.None;
      }

      public void OnPointerEnter(PointerEventData eventData) {
         SetState(DropdownState.PointerOver);
         UpdateState();
      }

      /// <summary>
      /// Leaving also clears pressed, so a pointer that comes back shows the highlight state, not
      /// the pressed one.
      /// </summary>
      public void OnPointerExit(PointerEventData eventData) {
         UnsetState(DropdownState.PointerOver);
         UnsetState(DropdownState.PointerDown);
         UpdateState();
      }

      public void OnPointerDown(PointerEventData eventData) {
         SetState(DropdownState.PointerDown);
         UpdateState();
      }

      /// <summary>
      /// A click sets active, which outranks every other flag. It stays set until OnSelect clears
      /// all flags.
      /// </summary>
      public void OnPointerClick(PointerEventData eventData) {
         SetState(DropdownState.DropdownActive);
         UpdateState();
      }

      /// <summary>
      /// Clearing every flag makes UpdateState choose the normal trigger.
      /// </summary>
      public void OnSelect(BaseEventData eventData) {
         UnsetState(DropdownState.PointerOver);
         UnsetState(DropdownState.PointerDown);
         UnsetState(DropdownState.DropdownActive);
         UpdateState();
      }

      private void StartTrigger(string trigger) {
         // Stopping the pending coroutine means only the latest requested trigger is ever set.
         if (_currentCoroutine != null) {
            StopCoroutine(_currentCoroutine);
         }

         _currentCoroutine = StartCoroutine(DispatchTrigger(trigger));
      }

      private IEnumerator DispatchTrigger(string trigger) {
         // Waits one frame at a time while the current layer-0 state has the same name as the
         // trigger. For example, "Pressed" is not re-set while the "Pressed" state is still
         // playing.
         while (_animator.GetCurrentAnimatorStateInfo(0).IsName(trigger)) {
            yield return null;
         }

         _animator.SetTrigger(trigger);
      }

      private void UpdateState() {
         string trigger = null;
         // Priority order is active, then pressed, then hovered, then normal. With hovered and
         // pressed both set, _pressed is chosen.
         if (IssetState(DropdownState.DropdownActive)) {
            trigger = _active;
         } else if (IssetState(DropdownState.PointerDown)) {
            trigger = _pressed;
         } else if (IssetState(DropdownState.PointerOver)) {
            trigger = _highlight;
         } else {
            trigger = _normal;
         }

         // An empty trigger is skipped and leaves _currentTrigger unchanged. The same trigger
         // twice in a row starts no new coroutine.
         if (!string.IsNullOrEmpty(trigger) && _currentTrigger != trigger) {
            _currentTrigger = trigger;
            StartTrigger(trigger);
         }
      }
   }
}
