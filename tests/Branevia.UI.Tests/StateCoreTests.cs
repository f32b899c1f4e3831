/*
 * Tests the UIManager core on World's two-layer configuration: entering the default state,
 * swapping views within a layer, validators, disabling a layer, passing a context to views,
 * cooldowns, blocking during transitions, animator triggers, delays and shared controllers. The
 * nested helpers supply a validator whose answer the test can change, a Caption type for reading a
 * context and a view/controller pair that records show and hide calls. Record collects
 * OnVisibilityChange events. Each test starts from Configuration, adds views, calls Start, then
 * changes states and advances frames through Host.
 */
using System.Collections.Generic;
using Branevia.UI.Base;
using Branevia.UI.Base.Components;
using Branevia.UI.Base.Config;
using Branevia.UI.Base.Data;
using Branevia.UI.StateValidation;
using UnityEngine;
using Xunit;

namespace Branevia.UI.Tests
{
    public class StateCoreTests : World
    {
        /// <summary>
        /// Returns false while Redirect is null, which the manager treats as a refusal; once
        /// Redirect is set, it replaces the target and allows the change, so target Options with
        /// Redirect Credits becomes Credits.
        /// </summary>
        private class Validator : IUIStateValidator
        {
            public string Redirect;

            public bool ValidateState(List<string> pCurrentStateList, ref string pTargetState)
            {
                pTargetState = Redirect ?? pTargetState;
                return Redirect != null;
            }
        }

        /// <summary>
        /// Read through Context&lt;Caption&gt;(), which fills Title from the context entry of the
        /// same name.
        /// </summary>
        internal class Caption
        {
            public string Title { get; set; }
        }

        /// <summary>
        /// Shared by every CountingView; OnShow and OnHide append the view name with shown or
        /// hidden to Visibility, in call order.
        /// </summary>
        public class CountingController : BaseController
        {
            public readonly List<string> Visibility = new List<string>();
            public AbstractView View { get { return GetView<CountingView>(); } }
            public BaseViewProxy Proxy { get { return GetProxy<BaseViewProxy>(); } }
            public override void OnShow(AbstractView pView) { Visibility.Add(pView.name + " shown"); }
            public override void OnHide(AbstractView pView) { Visibility.Add(pView.name + " hidden"); }
        }

        public class CountingView : BaseView<CountingController>
        {
        }

        /// <summary>
        /// The returned list fills later, as each view raises OnVisibilityChange, with entries such
        /// as Main True.
        /// </summary>
        private static List<string> Record(params GameObject[] pViews)
        {
            var visibility = new List<string>();
            foreach (var view in pViews)
            {
                view.GetComponent<AbstractView>().OnVisibilityChange += (pView, pVisible) => visibility.Add(pView.name + " " + pVisible);
            }
            return visibility;
        }

        [Fact]
        public void StartEntersTheDefaultStateAndBindsInactiveViews()
        {
            Configuration();
            var main = View("Main");
            var options = View("Options");
            var popup = View("Popup");
            // Options is left inactive at Start, yet entering Options later still activates it.
            // Popup is activated by Start but hidden, since layer 1 starts with no state.
            Start(options);

            Assert.Equal("Main", States);
            Assert.Equal(new[] { true, false, false }, new[] { main.activeSelf, options.activeSelf, popup.activeSelf });
            Manager.ChangeState("Options");
            Assert.Equal(new[] { false, true }, new[] { main.activeSelf, options.activeSelf });

            // A world with no views still enters Main, whether _forceActiveViews is off or on;
            // NewWorld replaces the manager and scene first.
            foreach (var forceActiveViews in new[] { "false", "true" })
            {
                NewWorld();
                Configuration(", '_forceActiveViews': " + forceActiveViews);
                Start();
                Assert.Equal("Main", States);
            }
        }

        [Fact]
        public void ForceActiveViewsActivatesAndHidesEveryViewBeforeTheDefaultState()
        {
            Configuration(", '_forceActiveViews': true");
            var visibility = Record(View("Main"), View("Options"));
            Start();

            // Every view is hidden first, and only then is the default state's view shown.
            Assert.Equal(new[] { "Main False", "Options False", "Main True" }, visibility);
            Assert.Equal("Main", States);
        }

        [Fact]
        public void ChangeStateSwapsTheViewsOfOneLayerAndNotifies()
        {
            Configuration();
            var main = View("Main");
            var options = View("Options");
            // A view listed on both Main and Options stays active through the swap and so raises
            // no visibility event.
            var both = View("Main,Options");
            var popup = View("Popup");
            Start();
            var events = new List<string>();
            var context = new UIContext();
            Manager.OnBeforeViewStateChange += (pFrom, pTo, pLayer, pContext) => events.Add("before " + pFrom + " " + pTo + " " + pLayer + " " + (pContext == context));
            Manager.OnAfterViewStateChange += (pFrom, pTo, pLayer, pContext) => events.Add("after " + pFrom + " " + pTo + " " + pLayer + " " + (pContext == context));
            var visibility = Record(both);

            Manager.ChangeState("Options", pUiContext: context);
            // Both events carry the from and to states, layer 0 and the exact context passed to
            // ChangeState.
            Assert.Equal(new[] { "before Main Options 0 True", "after Main Options 0 True" }, events);
            Assert.Equal(new[] { false, true, true }, new[] { main.activeSelf, options.activeSelf, both.activeSelf });
            Assert.Empty(visibility);

            // Popup lives on layer 1, so entering it leaves Options shown; States lists layer 0
            // before layer 1.
            Manager.ChangeState("Popup");
            Assert.Equal("Options,Popup", States);
            Assert.Equal(new[] { true, true }, new[] { options.activeSelf, popup.activeSelf });

            // An unknown state is only logged, and the current states are kept.
            Manager.ChangeState("Nowhere");
            Assert.Contains("STATE NOT FOUND: Nowhere", Log);
            Assert.Equal("Options,Popup", States);
        }

        [Fact]
        public void TheValidatorRefusesOrRedirectsUntilTheDefaultIsRestored()
        {
            Configuration();
            View("Main");
            Start();
            var validator = new Validator();
            Manager.SetUIStateValidator(validator);

            Manager.ChangeState("Options");
            Assert.Contains("STATE NOT VALID: Options", Log);
            Assert.Equal("Main", States);

            validator.Redirect = "Credits";
            Manager.ChangeState("Options");
            Assert.Equal("Credits", States);

            // The null is rejected with a log and the previous validator stays, so Main is still
            // redirected to Credits.
            Manager.SetUIStateValidator(null);
            Assert.Contains("uiStateValidator can't be null.", Log);
            Manager.ChangeState("Main");
            Assert.Equal("Credits", States);

            Manager.UseDefaultUIStateValidator();
            Manager.ChangeState("Options");
            Assert.Equal("Options", States);
        }

        [Fact]
        public void DisableLayerHidesItsViewsAndLeavesALayerWithNoState()
        {
            Configuration();
            var popup = View("Popup");
            Start();
            Manager.ChangeState("Popup");

            // Layer 1 is left with no state, so States shows only Main.
            Manager.DisableLayer(1);
            Assert.False(popup.activeSelf);
            Assert.Equal("Main", States);

            var events = 0;
            Manager.OnBeforeViewStateChange += (pFrom, pTo, pLayer, pContext) => events++;
            // Disabling a layer that is already empty raises no OnBeforeViewStateChange.
            Manager.DisableLayer(1);
            Assert.Equal(0, events);
        }

        [Fact]
        public void TheContextReachesTheShownView()
        {
            Configuration();
            var options = View("Options");
            Start();
            string shownTitle = null;
            // The handler reads the context during the visibility change, so the view must already
            // hold the new context when it is shown.
            options.GetComponent<AbstractView>().OnVisibilityChange += (pView, pVisible) => shownTitle = pView.Context<Caption>().Title;

            Manager.ChangeState("Options", pUiContext: new UIContext { { "Title", "Hello" } });
            Assert.Equal("Hello", options.GetComponent<AbstractView>().Context<Caption>().Title);
            Assert.Equal("Hello", shownTitle);
        }

        [Fact]
        public void ACooldownQueuesTheNextChangeUntilItEnds()
        {
            Configuration(", '_stateChangeCooldown': 0.5");
            Start();

            var context = new UIContext();
            // Options is entered at once and starts the 0.5 s cooldown; Credits, requested during
            // it, is applied with its context once 0.6 s have passed.
            Manager.ChangeState("Options");
            Manager.ChangeState("Credits", pUiContext: context);
            Assert.Equal("Options", States);
            Host.Frame(0.3f);
            Assert.Equal("Options", States);
            Host.Frame(0.3f);
            Assert.Equal("Credits", States);
            Assert.Same(context, Manager.CurrentStateContextMap[0].Value);
        }

        [Fact]
        public void ChangesAreRefusedWhileAViewPlaysItsOutro()
        {
            Configuration(", '_blockStateChangeDuringTransitions': true");
            // Main plays Exit only when leaving Main; Credits has a 0.5 s intro delay and an Exit
            // outro on any change, and Start leaves it inactive.
            var main = View("Main", ", '_transitionOutroTriggers': [{'FromState': 'Main', 'Trigger': 'Exit'}]");
            Animate(main, "Exit");
            var credits = View("Credits", ", '_introDelay': 0.5, '_transitionOutroTriggers': [{'Trigger': 'Exit'}]");
            Animate(credits, "Exit");
            Start(credits);

            Manager.ChangeState("Options");
            // Requested while Main's outro plays, Credits is refused and Options remains.
            Manager.ChangeState("Credits");
            Assert.Equal("Options", States);
            Host.Frame();
            // By the second frame the outro has ended and Main is inactive, so the next change to
            // Credits goes through.
            Host.Frame();
            Assert.False(main.activeSelf);
            Manager.ChangeState("Credits");
            Assert.Equal("Credits", States);

            // Hidden before its intro delay ends, an inactive view has no outro to wait for
            Manager.ChangeState("Options");
            Manager.ChangeState("Main");
            Assert.Equal("Main", States);
        }

        [Fact]
        public void ViewTriggersFollowTheirFromAndToStates()
        {
            Configuration();
            // In fires only on Credits to Main, Exit only on Options to Popup or Credits, and Swap
            // only on Main to Options.
            var view = View("Main,Options", ", '_transitionIntroTriggers': [{'FromState': 'Credits', 'ToState': 'Main', 'Trigger': 'In'}]" +
                ", '_transitionOutroTriggers': [{'FromState': 'Options', 'ToState': 'Popup, Credits', 'Trigger': 'Exit'}]" +
                ", '_transitionInternalTriggers': [{'FromState': 'Main', 'ToState': 'Options', 'Trigger': 'Swap'}]");
            var animator = Animate(view, "In", "Exit", "Swap");
            Start();
            // Entering Main at start matches no trigger, so the animator stays Idle.
            Assert.True(Is(animator, "Idle"));

            Manager.ChangeState("Credits");
            // Main to Credits matches no outro, so the view is hidden at once.
            Assert.False(view.activeSelf);
            Manager.ChangeState("Main");
            Host.Frame();
            Assert.True(Is(animator, "In"));

            Manager.ChangeState("Options");
            Host.Frame();
            Assert.True(Is(animator, "Swap"));

            // Options to Credits plays Exit: the view is still active one frame later and inactive
            // after the second.
            Manager.ChangeState("Credits");
            Host.Frame();
            Assert.True(view.activeSelf);
            Host.Frame();
            Assert.False(view.activeSelf);

            // Shown again before its outro ends, the view stays shown
            Manager.ChangeState("Options");
            Manager.ChangeState("Credits");
            Manager.ChangeState("Options");
            Host.Frame();
            Host.Frame();
            Assert.True(view.activeSelf);
        }

        [Fact]
        public void DelaysPutOffShowingAndHidingUnlessIgnored()
        {
            Configuration();
            var view = View("Options", ", '_introDelay': 0.5, '_outroDelay': 0.5");
            Start();
            // 0.6 s pass first, longer than either delay.
            Host.Frame(0.6f);

            // The view shows 0.5 s late: it is inactive at 0.3 s and active at 0.6 s, and hiding
            // is put off the same way.
            Manager.ChangeState("Options");
            Host.Frame(0.3f);
            Assert.False(view.activeSelf);
            Host.Frame(0.3f);
            Assert.True(view.activeSelf);
            Manager.ChangeState("Main");
            Host.Frame(0.3f);
            Assert.True(view.activeSelf);
            Host.Frame(0.3f);
            Assert.False(view.activeSelf);

            // IgnoreDelay is static, and NewWorld sets it back to false for the next test.
            ViewConfiguration.IgnoreDelay = true;
            Manager.ChangeState("Options");
            Assert.True(view.activeSelf);
        }

        [Fact]
        public void ViewsOfOneTypeShareAControllerThatIsReleasedWithThem()
        {
            Configuration();
            // Both views are CountingView and share one CountingController; the BaseViewProxy sits
            // on Options.
            var options = View("Options", "", typeof(CountingView));
            View("Credits", "", typeof(CountingView));
            View("Main");
            options.AddComponent<BaseViewProxy>();
            Start();
            var controller = Manager.FindController<CountingController>();
            // Clearing drops any calls recorded during Start, leaving only those of the two
            // changes.
            controller.Visibility.Clear();

            Manager.ChangeState("Options");
            Manager.ChangeState("Credits");
            Assert.Equal(new[] { "Options shown", "Options hidden", "Credits shown" }, controller.Visibility);
            // View returns the Options view even while Credits is shown.
            Assert.Same(options.GetComponent<CountingView>(), controller.View);
            Assert.NotNull(controller.Proxy);
            // A lookup by the base type finds the controller too.
            Assert.NotNull(Manager.FindController<BaseController>());

            // Loading a scene releases the controller along with its views.
            Host.LoadScene();
            Assert.Null(Manager.FindController<CountingController>());
        }
    }
}
