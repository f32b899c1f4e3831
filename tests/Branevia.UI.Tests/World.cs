// The host's part for the tests, as Unity plays it in a game: each test gets a fresh world and a fresh UIManager, and
// builds its scene as a scene load would (objects made inactive, filled, then activated).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Branevia.UI.Base;
using Branevia.UI.Base.Config;
using Branevia.UI.View;
using Branevia.Util;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Branevia.UI.Tests
{
    public abstract class World : IDisposable
    {
        private readonly TextWriter _console = Console.Out;
        private readonly List<GameObject> _scene = new List<GameObject>();
        private StringWriter _log;

        protected World()
        {
            NewWorld();
        }

        public void Dispose()
        {
            Console.SetOut(_console);
        }

        protected void NewWorld()
        {
            Host.LoadScene();
            // Clears the static singleton fields, after destroying the old manager's object, so
            // the next Manager access builds a fresh UIManager rather than reusing the one from
            // the previous test.
            var instance = typeof(UIManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            UnityEngine.Object.Destroy(((UIManager) instance.GetValue(null))?.gameObject);
            instance.SetValue(null, null);
            typeof(UIManager).GetField("_created", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // The proxy lives in a static field, so its object would outlive the test without
            // this.
            var proxy = (Component) typeof(EventProxy).GetField("_proxy", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            UnityEngine.Object.Destroy(proxy?.gameObject);
            // A static setting; putting it back keeps one test's choice from leaking into the
            // next.
            ViewConfiguration.IgnoreDelay = false;
            _scene.Clear();
            // Console output is captured for Log, and Dispose puts back the writer saved at
            // construction.
            Console.SetOut(_log = new StringWriter());
        }

        protected static UIManager Manager
        {
            get { return UIManager.Instance; }
        }

        protected static string States
        {
            // For example "Main,Popup", with no spaces.
            get { return string.Join(",", Manager.CurrentStates); }
        }

        protected string Log
        {
            get { return _log.ToString(); }
        }

        /// <summary>
        /// A root object is made inactive; a child stays active under its inactive root.
        /// </summary>
        protected GameObject Make(string pName, GameObject pParent, params Type[] pComponents)
        {
            var gameObject = new GameObject(pName);
            // Only roots are kept for Start and made inactive, so components are filled before
            // activation, as in a scene load.
            if (pParent == null)
            {
                gameObject.SetActive(false);
                _scene.Add(gameObject);
            }
            else
            {
                gameObject.transform.SetParent(pParent.transform, false);
            }
            foreach (var component in pComponents)
            {
                gameObject.AddComponent(component);
            }
            return gameObject;
        }

        protected GameObject Make(string pName, params Type[] pComponents)
        {
            return Make(pName, null, pComponents);
        }

        /// <summary>
        /// Fills the object's T from JSON written with single quotes.
        /// </summary>
        protected static GameObject Fill<T>(GameObject pObject, string pJson) where T : Component
        {
            // Single quotes become double quotes, so the JSON values can hold no apostrophe.
            Host.Fill(pObject.GetComponent<T>(), pJson.Replace('\'', '"'));
            return pObject;
        }

        /// <summary>
        /// Layer 0 [Main, Options, Credits], layer 1 [Popup], Main entered by default.
        /// </summary>
        protected GameObject Configuration(string pMore = "")
        {
            // pMore is put inside the outer object, so it must start with a comma.
            return Fill<UIConfiguration>(Make("UIConfiguration", typeof(UIConfiguration)), "{'_stateMap': [{'Layer': 0, 'StateList': " +
                "['Main', 'Options', 'Credits']}, {'Layer': 1, 'StateList': ['Popup']}], '_defaultState': [{'Layer': 0, 'State': 'Main'}]" + pMore + "}");
        }

        /// <summary>
        /// A view shown on the comma-separated states, named after them.
        /// </summary>
        protected GameObject View(string pStates, string pMore = "", Type pView = null)
        {
            // For "Main,Options" the object is named "Main,Options" and the list becomes ['Main',
            // 'Options'].
            return Fill<ViewConfiguration>(Make(pStates, pView ?? typeof(EmptyView)),
                "{'_showOnStateList': ['" + pStates.Replace(",", "', '") + "']" + pMore + "}");
        }

        /// <summary>
        /// An animator in state Idle, each of whose triggers leads to the state of the same name.
        /// </summary>
        protected static Animator Animate(GameObject pObject, params string[] pTriggers)
        {
            var animator = pObject.GetComponent<Animator>() ?? pObject.AddComponent<Animator>();
            animator.SetController("Idle", pTriggers.Select(pTrigger => (pTrigger, AnimatorControllerParameterType.Trigger, pTrigger)).ToArray());
            return animator;
        }

        protected static bool Is(Animator pAnimator, string pState)
        {
            // Only layer 0 is checked.
            return pAnimator.GetCurrentAnimatorStateInfo(0).IsName(pState);
        }

        /// <summary>
        /// Activates the scene's objects, but those named, and runs the first frame.
        /// </summary>
        protected void Start(params GameObject[] pInactive)
        {
            // Objects passed here that are not roots have no effect.
            foreach (var gameObject in _scene.Except(pInactive))
            {
                gameObject.SetActive(true);
            }
            Host.Frame();
        }

        protected static void Click(GameObject pObject, PointerEventData.InputButton pButton = PointerEventData.InputButton.Left)
        {
            Host.Send(pObject, Host.PointerEvent.Click, pButton);
        }
    }
}
