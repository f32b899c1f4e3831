/*
 * Serializable listener entries. The base class holds an event name, the generic class adds on and
 * off values of type T, and two concrete classes fix T to string and EToggleBehavior.
 */
using System;
using UnityEngine;

namespace Branevia.UI.Extension {
   [Serializable]
   public abstract class EventTypeListener {
      [SerializeField] public string EventType;
   }

   [Serializable]
   public abstract class EventTypeListener<T> : EventTypeListener  {
      [SerializeField] public T OnBehavior;
      [SerializeField] public T OffBehavior;
   }

   [Serializable]
   public class EventTypeListenerString : EventTypeListener<string> {
   }

   [Serializable]
   public class EventTypeListenerToggleBehaviour : EventTypeListener<EToggleBehavior> {
   }
}
