/*
 * Plays a view's transition animations by firing Animator triggers chosen from the intro, outro
 * and internal trigger lists in its ViewConfiguration. Each trigger method filters its list by the
 * state pair it is given and sets every matching trigger. After outro triggers, a coroutine polls
 * layer 0 until the Animator reaches the configured ExitState, then raises OnOutroAnimationFinish.
 * With no outro triggers, or on an inactive component, the event fires at once so a waiting view
 * still gets its callback.
 */
namespace Branevia.UI.Base.Components
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Config;
    using UnityEngine;

    [RequireComponent(typeof (Animator))]
    public class ViewAnimatorComponent : MonoBehaviour
    {
        private ViewConfiguration _configuration;
        private Animator _animator;

        public event Action OnOutroAnimationFinish;

        private ViewConfiguration Configuration
        {
            get { return _configuration ?? (_configuration = GetComponent<ViewConfiguration>()); }
        }

        private Animator Animator
        {
            get { return _animator ?? (_animator = GetComponent<Animator>()); }
        }

        private IEnumerable<StateTrigger> TransitionOutroTriggers
        {
            get { return Configuration.TransitionOutroTriggers; }
        }

        private IEnumerable<StateTrigger> TransitionIntroTriggers
        {
            get { return Configuration.TransitionIntroTriggers; }
        }

        private IEnumerable<StateTrigger> TransitionInternalTriggers
        {
            get { return Configuration.TransitionInternalTriggers; }
        }

        /// <summary>
        /// Configured state that will be triggered just before ending the outro animation
        /// </summary>
        private string ExitState
        {
            get { return Configuration.ExitState; }
        }

        public bool HasOutroAnimation
        {
            // Called with null states, so it counts only transitions whose state lists are empty
            // or contain EmptyStateName or null.
            get { return GetTriggerListForTransition(TransitionOutroTriggers, null, null).Count > 0; }
        }

        public void TriggerIntroAnimations(string pPreviousState, string pCurrentState)
        {
            var triggers = GetTriggerListForTransition(TransitionIntroTriggers, pPreviousState, pCurrentState);
            if (triggers.Count > 0)
            {
                TriggerTransitionAnimation(triggers);
            }
        }

        public void TriggerOutroAnimations(string pCurrentState, string pNextState)
        {
            var triggers = GetTriggerListForTransition(TransitionOutroTriggers, pCurrentState, pNextState);
            if (triggers.Count > 0)
            {
                TriggerTransitionAnimation(triggers);
                // An inactive component cannot run coroutines, so the finish event is raised
                // directly instead of waiting for ExitState.
                if (isActiveAndEnabled)
                {
                    StartCoroutine(WaitForOutroAnimationEnd(Animator));
                }
                else
                {
                    NotifyOutroAnimationFinished();
                }
            }
            else
            {
                NotifyOutroAnimationFinished();
            }
        }

        private void NotifyOutroAnimationFinished()
        {
            if (OnOutroAnimationFinish == null)
            {
                return;
            }

            OnOutroAnimationFinish();
        }

        public void TriggerInternalAnimations(string pPreviousState, string pCurrentState)
        {
            var triggers = GetTriggerListForTransition(TransitionInternalTriggers, pPreviousState, pCurrentState);

            if (triggers.Count > 0)
            {
                TriggerTransitionAnimation(triggers);
            }
        }

        /// <summary>
        /// A transition matches when each of its two lists is empty, holds EmptyStateName as a
        /// wildcard, or holds the given state; each trigger name is kept once. Example: From {Menu}
        /// and To {} with trigger FadeOut, given Menu then Game, yields [FadeOut].
        /// </summary>
        private List<string> GetTriggerListForTransition<T>(IEnumerable<T> pTransitionList, string pFirstState, string pSecondState) where T : StateTrigger
        {
            var triggerList = new List<string>();
            foreach (T transition in pTransitionList)
            {
                bool fromStateListed = (transition.FromStateList.Count == 0 || transition.FromStateList.Contains(StateEntry.EmptyStateName)
                                        || transition.FromStateList.Contains(pFirstState));
                bool toStateListed = (transition.ToStateList.Count == 0 || transition.ToStateList.Contains(StateEntry.EmptyStateName) ||
                                      transition.ToStateList.Contains(pSecondState));
                if (!toStateListed || !fromStateListed || triggerList.Contains(transition.Trigger))
                {
                    continue;
                }
                
                var triggerExists = false;
                foreach (var controllerParameter in Animator.parameters)
                {
                    if (controllerParameter.type == AnimatorControllerParameterType.Trigger && controllerParameter.name.Equals(transition.Trigger))
                    {
                        triggerExists = true;
                        break;
                    }
                }

                // A trigger missing from the controller is only warned about and is still
                // returned, so Animator.SetTrigger receives it anyway.
                if (!triggerExists)
                {
                    Debug.LogWarningFormat("Could not find trigger {0} in game object {1}", transition.Trigger, name);
                }
                triggerList.Add(transition.Trigger);
            }

            return triggerList;
        }

        private void TriggerTransitionAnimation(IEnumerable<string> pTransitionList)
        {
            foreach (string trigger in pTransitionList)
            {
                Animator.SetTrigger(trigger);
            }
        }

        private IEnumerator WaitForOutroAnimationEnd(Animator pAnimator)
        {
            // Checks layer 0 once per frame. If ExitState is never reached, the finish event never
            // fires and a hiding view stays active.
            while (!pAnimator.GetCurrentAnimatorStateInfo(0).IsName(ExitState))
            {
                yield return null;
            }
            NotifyOutroAnimationFinished();
        }
    }
}
