/*
 * Turns Unity pointer callbacks on this GameObject into named events on the UIEventSystem
 * singleton. Each callback maps to an EPointerEventType, and RedispatchEvent then dispatches the
 * event name of every configured entry with that type. The pointer type is passed along as the
 * event parameter. Nothing is dispatched while the object has Selectable components and none of
 * them is interactable. Awake caches the event system and the Selectables, so it must run before
 * any callback.
 */
using System;
using System.Collections.Generic;
using Branevia.UI.Base;
using Branevia.Pattern.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Branevia.UI.Extension {
   public class PointerEventDispatcher : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
                                         IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IEndDragHandler {
      /// <summary>
      /// Each entry pairs an event name with the pointer type that raises it. Several entries with
      /// the same type each dispatch, so one click can raise several named events.
      /// </summary>
      [SerializeField] private List<PointerEventEntry> _eventList;

      [Serializable]
      private class PointerEventEntry {
         [SerializeField] public string EventType;
         [SerializeField] public EPointerEventType PointerEventType;
      }

      private UIEventSystem _eventSystem;
      private Selectable[] _selectableList;

      private void Awake() {
         _eventSystem = Singleton<UIEventSystem>.Instance;
         _selectableList = GetComponents<Selectable>();
      }

      private bool IsInteractable() {
         // With no Selectable the object counts as interactable. Otherwise a single interactable
         // Selectable is enough: with two Selectables where one is disabled, events still go out.
         bool interactable = _selectableList.Length == 0;
         foreach (Selectable selectable in _selectableList) {
            if (selectable.IsInteractable()) {
               interactable = true;
               break;
            }
         }

         return interactable;
      }

      private void RedispatchEvent(EPointerEventType eventType) {
         if (!IsInteractable()) {
            return;
         }

         foreach (PointerEventEntry eventEntry in _eventList) {
            if (eventEntry.PointerEventType.Equals(eventType)) {
               // The pointer type goes as the first event parameter, which
               // PointerEventListener.OnEvent checks before firing animations.
               _eventSystem.DispatchEvent(eventEntry.EventType, eventEntry.PointerEventType);
            }
         }
      }

      public void OnPointerEnter(PointerEventData eventData) {
         RedispatchEvent(EPointerEventType.PointerEnter);
      }

      public void OnPointerExit(PointerEventData eventData) {
         RedispatchEvent(EPointerEventType.PointerExit);
      }

      public void OnPointerDown(PointerEventData eventData) {
         RedispatchEvent(EPointerEventType.PointerDown);
      }

      public void OnPointerUp(PointerEventData eventData) {
         RedispatchEvent(EPointerEventType.PointerUp);
      }

      public void OnPointerClick(PointerEventData eventData) {
         RedispatchEvent(EPointerEventType.PointerClick);
      }

      public void OnBeginDrag(PointerEventData eventData) {
         RedispatchEvent(EPointerEventType.BeginDrag);
      }

      public void OnEndDrag(PointerEventData eventData) {
         RedispatchEvent(EPointerEventType.EndDrag);
      }
   }
}
