/*
 * Groups the views that serve one controller and drives them from UIManager state events. The
 * constructor subscribes to the manager's before- and after-change events, which ask every
 * registered view to try to hide and then to try to show. RegisterView also hooks each view's
 * visibility event, so the OnShow and OnHide overrides hear about every change. Hide and Show
 * return the longest delay among the views. DisableController drops the manager subscriptions.
 */
namespace Branevia.UI.Base
{
    using System;
    using System.Collections.Generic;
    using Components;
    using Data;
    using UnityEngine;

    public class BaseController
    {
        /// <summary>
        /// Views in registration order. Entries can become null when their Unity objects are
        /// destroyed, and CheckRegisteredViews purges them.
        /// </summary>
        protected List<AbstractView> _view;

        public BaseController()
        {
            _view = new List<AbstractView>();
            // Subscribing here ties each controller instance to the UIManager singleton until
            // DisableController runs.
            AddListeners();
        }

        /// <summary>
        /// True as soon as any one registered view is visible, and false when no views are
        /// registered.
        /// </summary>
        internal bool ViewVisible
        {
            get
            {
                if (!HasRegisteredView())
                    return false;

	            foreach (var view in _view)
	            {
		            if (view.Visible)
		            {
			            return true;
		            }
	            }
                return false;
            }
        }

        /// <summary>
        /// True while any registered view is still playing its hide animation.
        /// </summary>
        public bool ViewHiding
        {
            get
            {
                if (!HasRegisteredView())
                    return false;

	            foreach (var view in _view)
	            {
		            if (view.IsPlayingHideAnimation)
		            {
			            return true;
		            }
	            }

                return false;
            }
        }
        public virtual void OnHide(AbstractView pView)
        {
        }

        public virtual void OnShow(AbstractView pView)
        {
        }

        /// <summary>
        /// Hides every view and returns the largest delay they report. For example, delays of 0.3
        /// and 0.5 give 0.5, and with no views the result is 0.
        /// </summary>
        internal float Hide()
        {
	        float maxDelay = 0.0f;
            for (int i = 0; i < _view.Count; i++)
            {
                maxDelay = Mathf.Max(maxDelay, _view[i].Hide());
            }
	        return maxDelay;
        }

        internal float Show()
        {
	        float maxDelay = 0.0f;
            for (int i = 0; i < _view.Count; i++)
            {
				maxDelay = Mathf.Max(maxDelay, _view[i].Show());
            }
	        return maxDelay;
        }

        public virtual void DisableController()
        {
            RemoveListeners();
        }

        internal virtual void CheckRegisteredViews()
        {
            // The indices are gathered in ascending order first, so the list is not changed while
            // it is being scanned.
            List<int> missingViews = new List<int>();
            for (int i = 0; i < _view.Count; i++)
            {
                if (_view[i] == null)
                {
                    missingViews.Add(i);
                }
            }

            for (int i = 0; i < missingViews.Count; i++)
            {
                // Each earlier removal shifts later items down by one, so i is subtracted. For
                // example, nulls at 1 and 3 remove index 1 and then index 3-1=2.
                _view.RemoveAt(missingViews[i]-i);
            }
        }

        internal virtual bool HasRegisteredView()
        {
            return _view.Count > 0;
        }

        internal virtual void RegisterView(AbstractView pView)
        {
            // Registering the same view twice is ignored, so its visibility handler is never
            // attached twice.
            if (_view.Contains(pView))
            {
                return;
            }

            _view.Add(pView);
            pView.OnVisibilityChange += OnVisibilityChange;

            // Will check view state when beign registered
            pView.ViewStateCheck(UIManager.Instance.CurrentStates);
        }

        private void OnVisibilityChange(AbstractView pView, bool pVisible)
        {
            if (pVisible)
            {
                OnShow(pView);
            }
            else
            {
                OnHide(pView);
            }
        }

        internal virtual void UnregisterView(AbstractView pView)
        {
            if (!_view.Contains(pView))
            {
                return;
            }

            _view.Remove(pView);
            pView.OnVisibilityChange -= OnVisibilityChange;
        }

        /// <summary>
        /// Returns the first registered view that can be cast to T, or null.
        /// </summary>
        protected T GetView<T>() where T : AbstractView
        {
	        foreach (var view in _view)
	        {
		        T result = view as T;
		        if (result != null)
		        {
			        return result;
		        }
	        }

	        return null;
        }

        internal T GetProxy<T>() where T : BaseViewProxy
        {
            foreach (var view in _view)
            {
                // Looks the proxy up as a component on each view's object and returns the first
                // one found, or null.
                T result = view.GetComponent<T>();
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        private void AddListeners()
        {
            UIManager.Instance.OnBeforeViewStateChange += BeforeViewStateChange;
            UIManager.Instance.OnAfterViewStateChange += AfterViewStateChange;
        }

        /// <summary>
        /// Runs before the manager switches state, letting each view decide whether to hide for
        /// this transition.
        /// </summary>
        private void BeforeViewStateChange(string pCurrentState, string pNextState, int pLayer, UIContext pUiContext)
        {
            for (int i = 0; i < _view.Count; i++)
            {
                _view[i].TryToHide(pCurrentState, pNextState, pUiContext);
            }
        }

        private void AfterViewStateChange(string pPreviousState, string pViewState, int pLayer, UIContext pUiContext)
        {
            for (int i = 0; i < _view.Count; i++)
            {
                _view[i].TryToShow(pPreviousState, pViewState, pUiContext);
            }
        }

        private void RemoveListeners()
        {
            UIManager.Instance.OnBeforeViewStateChange -= BeforeViewStateChange;
            UIManager.Instance.OnAfterViewStateChange -= AfterViewStateChange;
            for (int i = 0; i < _view.Count; i++)
            {
                // Destroyed views compare equal to null in Unity and are skipped.
                if (_view[i] != null)
                {
                    _view[i].OnVisibilityChange -= OnVisibilityChange;
                }
            }
        }
    }
}
