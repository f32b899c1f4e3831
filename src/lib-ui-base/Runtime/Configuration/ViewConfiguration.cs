/*
 * Per-view settings: intro and outro delays, the exit state name, trigger lists for intro, outro
 * and internal transitions, and the states on which the view shows. The static IgnoreDelay flag
 * makes both delay properties return 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.UI.Base.Config {
   public class ViewConfiguration : MonoBehaviour {
      /// <summary>
      /// This flag is static and shared by every view. While it is true, IntroDelay and OutroDelay
      /// read 0, but the stored delays are kept and return once it is cleared.
      /// </summary>
      public static bool IgnoreDelay = false;

      public float IntroDelay {
         get { return IgnoreDelay ? 0 : _introDelay; }
      }

      [SerializeField] private float _introDelay;
      public float OutroDelay {
         get { return IgnoreDelay ? 0 : _outroDelay; }
      }

      [SerializeField] private float _outroDelay;
      public string ExitState {
         get { return _exitState; }
      }

      /// <summary>
      /// Defaults to "Exit" unless the serialized data overrides it.
      /// </summary>
      [SerializeField] private string _exitState = "Exit";
      public List<StateTrigger> TransitionIntroTriggers {
         get { return _transitionIntroTriggers; }
      }
      [SerializeField] private List<StateTrigger> _transitionIntroTriggers;
      public List<StateTrigger> TransitionOutroTriggers {
         get { return _transitionOutroTriggers; }
      }
      [SerializeField] private List<StateTrigger> _transitionOutroTriggers;
      public List<StateTrigger> TransitionInternalTriggers {
         get { return _transitionInternalTriggers; }
      }
      [SerializeField] private List<StateTrigger> _transitionInternalTriggers;

      public List<string> ShowOnStateList {
         get { return _showOnStateList; }
      }
      [SerializeField] private List<string> _showOnStateList;

      /// <summary>
      /// True when at least one of the three trigger lists has an entry, for example one intro
      /// trigger and no others.
      /// </summary>
      public bool ContainsAnimation {
         get {
            return 
                (_transitionIntroTriggers.Count > 0) ||
                (_transitionOutroTriggers.Count > 0) ||
                (_transitionInternalTriggers.Count > 0);
         }
      }
   }
}
