/*
 * Keeps a list of enabled debug states with no duplicates: EnableDebug adds a state only if it is
 * absent, DisableDebug removes it, and IsDebugEnabled reports whether it is present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.UI.Debugger.State {
   public class UIDebugStateManager {
      private readonly List<EUIDebugState> _debugList;

      private UIDebugStateManager() {
         _debugList = new List<EUIDebugState>();
      }

      public void EnableDebug(EUIDebugState uiDebugState) {
         if (!_debugList.Contains(uiDebugState)) {
            _debugList.Add(uiDebugState);
         }
      }

      public void DisableDebug(EUIDebugState uiDebugState) {
         // Each state appears at most once, so one Remove clears it completely.
         if (_debugList.Contains(uiDebugState)) {
            _debugList.Remove(uiDebugState);
         }
      }

      internal bool IsDebugEnabled(EUIDebugState uiDebugState) {
         return _debugList.Contains(uiDebugState);
      }
   }
}
