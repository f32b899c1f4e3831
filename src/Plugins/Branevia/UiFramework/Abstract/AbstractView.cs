/*
 * Shows and hides a view GameObject according to the named UI states listed in its
 * ViewConfiguration. Callers use TryToShow, TryToHide or ViewStateCheck, which route to Show or
 * Hide. These record the last direction requested, cancel the opposite pending delay, and then
 * either wait out IntroDelay or OutroDelay in a coroutine started through EventProxy or finish at
 * once. Showing activates the object and starts intro animations. Hiding starts outro animations
 * on ViewAnimatorComponent and deactivates the object only when the animator reports the outro
 * finished and the view is still meant to be hidden.
 */
namespace Branevia.UI.Base
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Branevia.Util;
    using Components;
    using Config;
    using Data;
    using UnityEngine;

    [RequireComponent(typeof (ViewConfiguration))]
    public abstract class AbstractView : MonoBehaviour
    {
        /// <summary>
        /// Records whether Show or Hide ran last, so a repeated call in the same direction returns
        /// before restarting delays or animations.
        /// </summary>
        private enum EViewState
        {
            None,
            Show,
            Hide
        }

        private ViewConfiguration _configuration;
        private UIContext _context;
        /// <summary>
        /// Starting at None lets the first Show or the first Hide run its full path.
        /// </summary>
        private EViewState _lastViewState = EViewState.None;
        /// <summary>
        /// Each Show stops the pending hide coroutine and each Hide stops the pending show
        /// coroutine, so a delayed step from an older request cannot run after a newer one.
        /// </summary>
        private Coroutine _showCoroutine;
        private Coroutine _hideCoroutine;
        private ViewAnimatorComponent _viewAnimator;

        public event Action<AbstractView, bool> OnVisibilityChange;

        internal abstract void BindManager();

        public bool IsPlayingHideAnimation { get; private set; }

        /// <summary>
        /// Builds a new T through its parameterless constructor and copies each context entry into
        /// the property whose name matches the key. The context is stored only by a successful
        /// TryToShow, and every key needs a matching property on T, because GetProperty returns
        /// null for an unknown name.
        /// </summary>
        public T Context<T>() where T : class
        {
            Type typeOfT = typeof(T);
            var instance = (T) Activator.CreateInstance(typeOfT);

            foreach (var kvp in _context)
            {
                typeOfT.GetProperty(kvp.Key).SetValue(instance, kvp.Value, null);
            }
            return instance;
        }

        public ViewConfiguration Configuration
        {
            get { return _configuration ?? (_configuration = GetComponent<ViewConfiguration>()); }
        }

        private ViewAnimatorComponent ViewAnimator
        {
            get
            {
                if (_viewAnimator == null)
                {
                    // Adds the animator component when it is missing, so this getter yields a
                    // component on this object.
                    _viewAnimator = GetComponent<ViewAnimatorComponent>() ?? gameObject.AddComponent<ViewAnimatorComponent>();
                }
                return _viewAnimator;
            }
        }

        private List<string> ShowOnStateList
        {
            get { return Configuration.ShowOnStateList; }
        }

        internal bool Visible { get; private set; }

        private bool ViewActive
        {
            set
            {
                gameObject.SetActive(value);
                NotifyVisibilityChanged(value);
            }
        }

        /// <summary>
        /// Returns true when it acted. Example with ShowOnStateList {Menu, Options}: going from
        /// Menu to Game while visible hides the view, going from Menu to Options while visible only
        /// plays internal animations, and any other pair or a hidden view returns false. With an
        /// empty list the view is never hidden here and internal animations always play.
        /// </summary>
        public bool TryToHide(string pCurrentState, string pNextState, UIContext pUiContext)
        {
            if (ShowOnStateList.Count > 0 && ShowOnStateList.Contains(pCurrentState) &&
                !ShowOnStateList.Contains(pNextState) && Visible)
            {
                Hide(pCurrentState, pNextState);
                return true;
            }
            if (ShowOnStateList.Count > 0 && (!ShowOnStateList.Contains(pCurrentState) ||
                                              !ShowOnStateList.Contains(pNextState) || !Visible))
            {
                return false;
            }
            TriggerInternalAnimation(pCurrentState, pNextState);
            return true;
        }

        /// <summary>
        /// Refuses when the previous state already showed this view, when the current state is not
        /// listed, or when the view is already visible. With an empty list it always shows.
        /// </summary>
        public bool TryToShow(string pPreviousState, string pCurrentState, UIContext pUiContext)
        {
            if (ShowOnStateList.Count > 0 )
            {
                if (ShowOnStateList.Contains(pPreviousState) || !ShowOnStateList.Contains(pCurrentState) || Visible)
                {
                    return false;   
                }
            }
            _context = pUiContext;
            Show(pPreviousState, pCurrentState);
            return true;
        }

        /// <summary>
        /// Returns the first of the given states that is listed for this view, or "" when none is.
        /// </summary>
        private string FindVisibleState(IEnumerable<string> pCurrentStateList)
        {
            // If nothing is specified, the object will always be displayed
            if (ShowOnStateList.Count == 0)
            {
                return StateEntry.EmptyStateName;
            }

            foreach (var state in pCurrentStateList)
            {
                if (ShowOnStateList.Contains(state))
                {
                    return state;
                }
            }

            return "";
        }

        public void ViewStateCheck(List<string> pCurrentStateList)
        {
            // Determine current visibility based on state list
            if (!string.IsNullOrEmpty(FindVisibleState(pCurrentStateList)))
            {
                if (!Visible)
                {
                    Show();
                }
            }
            else
            {
                // Hiding is skipped for an object that is already inactive or disabled.
                if (this.isActiveAndEnabled)
                {
                    Hide();
                }
            }
        }


        internal virtual float Hide(string pCurrentState = null, string pNextState = null)
        {
	        // Visible is cleared before the early return so a repeated Hide still records the
	        // intent. The method always returns zero.
	        Visible = false;

            if (_lastViewState == EViewState.Hide)
            {
                return 0.0f;
            }

            _lastViewState = EViewState.Hide;

            // Stops a delayed show that is still waiting, which would otherwise reactivate the
            // view after this hide.
            if (_showCoroutine != null)
            {
                EventProxy.StopCoroutine(_showCoroutine);
            }

            if (Configuration.OutroDelay > 0.0f)
            {
                _hideCoroutine = EventProxy.StartCoroutine(HideWithDelay(pCurrentState, pNextState));
            }
            else
            {
                FinishHide(pCurrentState, pNextState);
            }

            return 0.0f;
        }

        private IEnumerator HideWithDelay(string pCurrentState, string pNextState)
        {
            yield return new WaitForSeconds(Configuration.OutroDelay);
            FinishHide(pCurrentState, pNextState);
        }

        private void FinishHide(string pCurrentState, string pNextState)
        {
            // The flag keeps HideView subscribed only once, even when outro triggers fire again
            // before the previous outro finishes.
            if (!IsPlayingHideAnimation)
            {
                IsPlayingHideAnimation = true;
                ViewAnimator.OnOutroAnimationFinish += HideView;
            }

            ViewAnimator.TriggerOutroAnimations(pCurrentState, pNextState);
        }

        internal virtual float Show(string pPreviousState = null, string pCurrentState = null)
        {
	        Visible = true;

            if (_lastViewState == EViewState.Show)
            {
                return 0.0f;
            }

            _lastViewState = EViewState.Show;

            if (_hideCoroutine != null)
            {
                EventProxy.StopCoroutine(_hideCoroutine);
            }

            if (Configuration.IntroDelay > 0.0f)
            {
                _showCoroutine = EventProxy.StartCoroutine(ShowWithDelay(pPreviousState, pCurrentState));
            }
            else
            {
                FinishShow(pPreviousState, pCurrentState);
            }

	        // Returns IntroDelay, the time before the intro starts.
	        return ViewAnimator != null ? Configuration.IntroDelay : 0.0f; 
        }

        private IEnumerator ShowWithDelay(string pPreviousState, string pCurrentState)
        {
            if (ViewAnimator != null)
            {
                yield return new WaitForSeconds(Configuration.IntroDelay);
            }

            FinishShow(pPreviousState, pCurrentState);
        }

        private void FinishShow(string pPreviousState, string pCurrentState)
        {
            // Activation precedes the triggers so that the Animator on the now active object can
            // play them.
            ViewActive = true;

            if (ViewAnimator != null)
            {
                ViewAnimator.TriggerIntroAnimations(pPreviousState, pCurrentState);
            }
        }

        /// <summary>
        /// Runs when the outro finishes. It unsubscribes itself and deactivates the object only if
        /// no Show has set Visible back to true in the meantime, so a show during the outro keeps
        /// the view on screen.
        /// </summary>
        private void HideView()
        {
            if (IsPlayingHideAnimation)
            {
                IsPlayingHideAnimation = false;
                ViewAnimator.OnOutroAnimationFinish -= HideView;
            }

            if (!Visible)
            {
                ViewActive = false;
            }
        }

        private void TriggerInternalAnimation(string pPreviousState, string pCurrentState)
        {
            if (ViewAnimator != null)
            {
                ViewAnimator.TriggerInternalAnimations(pPreviousState, pCurrentState);
            }
        }

        protected virtual void Awake()
        {
            // Only one view per GameObject is expected; extra views are reported, not removed.
            if (gameObject.GetComponents<AbstractView>().Length > 1)
            {
                Debug.LogError("[AbstractView] There's more than one view on this gameObject! (" + gameObject.name + ")");
            }
        }

        protected void NotifyVisibilityChanged(bool pState)
        {
            if (OnVisibilityChange == null)
            {
                return;
            }
            OnVisibilityChange(this, pState);
        }
    }
}
