/*
 * Holds comma-separated from-state and to-state names plus a trigger name. The list properties
 * split the text, trim each part, drop empty parts and cache the result. For example, " Idle,
 * ,Open" gives ["Idle", "Open"].
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.UI.Base.Config {
   [Serializable]
   public class StateTrigger {
      [SerializeField] private string FromState;
      private List<string> _fromStateList;

      [SerializeField] private string ToState;
      private List<string> _toStateList;

      [SerializeField] public string Trigger;

      public List<string> FromStateList {
         // The list is built on first access and cached, so later edits to FromState are not seen.
         // FromState must be non-null when the list is first read, because Split is called on it.
         get { return _fromStateList ?? (_fromStateList = TrimList(FromState.Split(','))); }
      }

      public List<string> ToStateList {
         get { return _toStateList ?? (_toStateList = TrimList(ToState.Split(','))); }
      }

      private List<string> TrimList(string[] stringList) {
         List<string> trimmedList = new List<string>();
         for (int i = 0; i < stringList.Length; i++) {
            string element = stringList[i].Trim();
            if (!string.IsNullOrEmpty(element)) {
               trimmedList.Add(element);
            }
         }

         return trimmedList;
      }
   }
}
