/*
 * Plays Animator triggers in response to named events from the UIEventSystem singleton. Awake
 * subscribes OnEvent for each configured entry, and OnDestroy unsubscribes them. When an event
 * arrives, OnEvent sets the trigger of every entry whose event name and pointer type both match
 * the event.
 */
using System;
using System.Collections.Generic;
using Branevia.UI.Base;
using Branevia.Pattern.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Branevia.UI.Extension {
   [RequireComponent(typeof(Animator))]
   public class PointerEventListener : MonoBehaviour {
      [SerializeField] private List<EventTypeListener> _eventList;

      [Serializable]
      private class EventTypeListener {
         [SerializeField] public string EventType;
         [SerializeField] public EPointerEventType PointerEventType;
         [SerializeField] public string Animation;
      }

      private UIEventSystem _eventSystem;
      private Animator _animator;

      private void Awake() {
         _eventSystem = Singleton<UIEventSystem>.Instance;
         // Listeners are added before the Animator lookup. If the lookup fails, OnEvent
         // unsubscribes on its next call because _animator is null.
         AddEventListeners();

         _animator = GetComponent<Animator>();
         if (_animator == null) {
            Debug.LogError("Unable to find a Animator");
            Destroy(this);
         }
      }

      protected void AddEventListeners() {
         foreach (EventTypeListener eventListener in _eventList) {
            // Only entries that have both an event name and an animation trigger are subscribed.
            if (!string.IsNullOrEmpty(eventListener.EventType) &&
                !string.IsNullOrEmpty(eventListener.Animation)) {
               _eventSystem.AddEventListener(eventListener.EventType, OnEvent);
            }
         }
      }

      private void OnDestroy() {
         RemoveListeners();
      }

      protected void RemoveListeners() {
         foreach (EventTypeListener eventListener in _eventList) {
            if (!string.IsNullOrEmpty(eventListener.EventType)) {
               _eventSystem.RemoveEventListener(eventListener.EventType, OnEvent);
            }
         }
      }

      public void OnEvent(string eventType, params object[] evtParams) {
         if (_animator == null) {
            RemoveListeners();
            return;
         }
         
         // Only the first parameter is read. It must be an EPointerEventType, as
         // PointerEventDispatcher sends, or the event is ignored.
         if (evtParams != null && evtParams.Length > 0 && evtParams[0] != null && evtParams[0] is EPointerEventType) {
            EPointerEventType pointerEvent = (EPointerEventType) evtParams[0];
            foreach (EventTypeListener eventEntry in _eventList) {
               // Several entries can match one event, and each sets its own trigger.
               if (eventEntry.EventType == eventType && pointerEvent.Equals(eventEntry.PointerEventType)) {
                  _animator.SetTrigger(eventEntry.Animation);
               }
            }
         }
      }
   }
}
