// The start. It plays Unity's part, through the stand-in's Host (stubs/UnityEngine): it builds a small menu scene
// as a scene load would (objects made inactive, filled, then activated), runs frames and clicks its buttons.
namespace Branevia.UI.Example
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Base;
    using Base.Components;
    using Base.Config;
    using UnityEngine;
    using UnityEngine.UI;
    using View;

    public static class Program
    {
        /// <summary>
        /// Every object Make creates, in creation order; the activation pass and the name lookup
        /// for clicks both read it.
        /// </summary>
        private static readonly List<GameObject> _scene = new List<GameObject>();

        public static void Main()
        {
            // Layer 0 holds Main, Options and Credits, layer 1 holds only Popup, and Main is the
            // default entry for layer 0.
            Host.Fill(Make("UIConfiguration", typeof(UIConfiguration)).GetComponent<UIConfiguration>(), """
                {"_stateMap": [{"Layer": 0, "StateList": ["Main", "Options", "Credits"]}, {"Layer": 1, "StateList": ["Popup"]}],
                 "_defaultState": [{"Layer": 0, "State": "Main"}]}
                """);
            var views = new[] { "Main", "Options", "Credits", "Popup" }.Select(pState =>
            {
                var view = Make(pState + "View", typeof(EmptyView));
                // Each view lists only its own state, so each view name pairs with exactly one
                // state.
                Host.Fill(view.GetComponent<ViewConfiguration>(), "{\"_showOnStateList\": [\"" + pState + "\"]}");
                return view;
            }).ToList();
            foreach (var state in new[] { "Options", "Credits", "Popup" })
            {
                // Each button's _state names its target, and its object name is what the click
                // list below looks up.
                Host.Fill(Make(state + "Button", typeof(Button), typeof(ChangeStateComponent)).GetComponent<ChangeStateComponent>(), "{\"_state\": \"" + state + "\"}");
            }
            Host.Fill(Make("BackButton", typeof(Button), typeof(StateStackComponent)).GetComponent<StateStackComponent>(),
                """{"_possibleStateList": ["Main", "Options", "Credits"]}""");
            Host.Fill(Make("ClosePopupButton", typeof(Button), typeof(DisableLayerComponent)).GetComponent<DisableLayerComponent>(), """{"_layer": 1}""");
            // Make leaves every object inactive, so no Behaviour gets Awake or OnEnable until this
            // pass, when all fields are filled and all objects exist.
            _scene.ForEach(pObject => pObject.SetActive(true));

            Host.Frame();
            Print("Scene started", views);
            foreach (var button in new[] { "OptionsButton", "CreditsButton", "PopupButton", "ClosePopupButton", "BackButton", "BackButton", "BackButton" })
            {
                Host.Send(_scene.First(pObject => pObject.name == button), Host.PointerEvent.Click);
                Host.Frame();
                Print("Click " + button, views);
            }
        }

        /// <summary>
        /// Adds the components, in order, to an inactive object and records it; the caller fills
        /// fields before Main activates the scene.
        /// </summary>
        private static GameObject Make(string pName, params Type[] pComponents)
        {
            var gameObject = new GameObject(pName);
            gameObject.SetActive(false);
            foreach (var component in pComponents)
            {
                gameObject.AddComponent(component);
            }
            _scene.Add(gameObject);
            return gameObject;
        }

        private static void Print(string pStep, List<GameObject> pViews)
        {
            // A view counts as shown when its own active flag is set, whatever its parents; the
            // step and state columns are padded to 24 and 16 characters.
            Console.WriteLine("{0,-24} states: {1,-16} shown: {2}", pStep, string.Join(", ", UIManager.Instance.CurrentStates),
                string.Join(", ", pViews.Where(pView => pView.activeSelf).Select(pView => pView.name)));
        }
    }
}
