/*
 * Tests the navigation components (ChangeStateComponent, DisableLayerComponent,
 * StateStackComponent and StateFlowComponent) against the UIManager that World rebuilds for each
 * test. Each test builds its objects inactive, fills their fields from JSON and activates them
 * with Start. It then drives them with simulated clicks, direct ChangeState calls or activation.
 * It reads the outcome from States, the layer 0 context in CurrentStateContextMap and the captured
 * log.
 */
using Branevia.UI.Base;
using Branevia.UI.Base.Components;
using Branevia.UI.Base.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Branevia.UI.Tests
{
    public class NavigationTests : World
    {
        [Fact]
        public void ChangeStateButtonGoesToItsStateOrTheLastPossibleOne()
        {
            Configuration();
            var credits = View("Credits");
            // The button's own target is Options with a Title context, but it goes to whichever
            // state in _possibleStateList was visited more recently, with the context that state
            // last had.
            var button = Fill<ChangeStateComponent>(Make("Button", typeof(Button), typeof(ChangeStateComponent)),
                "{'_state': 'Options', '_context': {'Title': 'Opt'}, '_possibleStateList': ['Options', 'Credits']}");
            var onEnable = Fill<ChangeStateComponent>(Make("OnEnable", typeof(ChangeStateComponent)),
                "{'_state': 'Credits', '_context': {'Title': 'Hi'}, '_dispatchOnEnable': true}");
            // Start leaves onEnable inactive, so its _dispatchOnEnable change happens only when
            // the test activates it.
            Start(onEnable);

            // A right click changes nothing, and neither does a click on a non-interactable
            // Button; the assertion after both still reads Main.
            Click(button, PointerEventData.InputButton.Right);
            button.GetComponent<Button>().interactable = false;
            Click(button);
            Assert.Equal("Main", States);
            button.GetComponent<Button>().interactable = true;
            Click(button);
            Assert.Equal("Options", States);
            Assert.Equal("Opt", Manager.CurrentStateContextMap[0].Value["Title"]);

            var context = new UIContext();
            // Credits is entered with its own context and then left, which makes it the most
            // recently visited possible state, so the click goes to Credits rather than Options
            // and carries that same context object.
            Manager.ChangeState("Credits", pUiContext: context);
            Manager.ChangeState("Main");
            Click(button);
            Assert.Equal("Credits", States);
            Assert.Same(context, Manager.CurrentStateContextMap[0].Value);

            Manager.ChangeState("Main");
            onEnable.SetActive(true);
            Assert.Equal("Credits", States);
            // The title reaches the view because Context<Caption>() maps the context key Title
            // onto Caption's property of that name.
            Assert.Equal("Hi", credits.GetComponent<AbstractView>().Context<StateCoreTests.Caption>().Title);
        }

        [Fact]
        public void ChangeStateToggleFollowsItsState()
        {
            Configuration();
            var group = Make("Group", typeof(ToggleGroup));
            // Made with a parent, the toggle stays active under the group root; _forceStateSync
            // keeps isOn matching whether Options is current.
            var toggle = Fill<ChangeStateComponent>(Make("Toggle", group, typeof(Toggle), typeof(ChangeStateComponent)),
                "{'_state': 'Options', '_dispatchClick': true, '_forceStateSync': true}");
            Fill<Toggle>(toggle, "{'_group': 'Group'}");
            Start();

            Click(toggle);
            Assert.Equal("Options", States);
            Assert.True(toggle.GetComponent<Toggle>().isOn);

            Manager.ChangeState("Main");
            // Leaving Options turns the toggle off by the next frame, while entering Options turns
            // it on with no frame in between.
            Host.Frame();
            Assert.False(toggle.GetComponent<Toggle>().isOn);

            Manager.ChangeState("Options");
            Assert.True(toggle.GetComponent<Toggle>().isOn);
            // Turning isOn off by hand is undone at the next frame, because Options is still
            // current.
            Host.Fill(toggle.GetComponent<Toggle>(), "{\"_isOn\": false}");
            Host.Frame();
            Assert.True(toggle.GetComponent<Toggle>().isOn);
        }

        [Fact]
        public void DisableLayerButtonDisablesItsLayerAfterItsDelayOrOnEnable()
        {
            Configuration();
            View("Main");
            // Close waits 0.5 s after its click: after 0.3 s layer 1 still holds Popup, and after
            // 0.6 s it is empty.
            var close = Fill<DisableLayerComponent>(Make("Close", typeof(DisableLayerComponent)), "{'_layer': 1, '_delayTime': 0.5}");
            // With _disableLayerBehaviour 2, activating the component disables layer 1, and a
            // click on it changes nothing.
            var onEnable = Fill<DisableLayerComponent>(Make("OnEnable", typeof(DisableLayerComponent)), "{'_layer': 1, '_disableLayerBehaviour': 2}");
            Start(onEnable);
            Manager.ChangeState("Popup");

            Click(close);
            Host.Frame(0.3f);
            Assert.Equal("Main,Popup", States);
            Host.Frame(0.3f);
            Assert.Equal("Main", States);

            Manager.ChangeState("Popup");
            onEnable.SetActive(true);
            Assert.Equal("Main", States);
            Manager.ChangeState("Popup");
            Click(onEnable);
            Assert.Equal("Main,Popup", States);
        }

        [Fact]
        public void BackButtonReturnsToThePreviousStatesWithTheirContext()
        {
            Configuration();
            View("Main");
            // Back restores each earlier state with its context and stays at Main once no earlier
            // state is left.
            var back = Fill<StateStackComponent>(Make("Back", typeof(StateStackComponent)), "{'_possibleStateList': ['Main', 'Options', 'Credits']}");
            Start();
            var context = new UIContext();
            Manager.ChangeState("Options", pUiContext: context);
            Manager.ChangeState("Credits");

            Click(back);
            Assert.Equal("Options", States);
            Assert.Same(context, Manager.CurrentStateContextMap[0].Value);
            Click(back);
            Assert.Equal("Main", States);
            Click(back);
            Assert.Equal("Main", States);

            Manager.ChangeState("Options");
            // Re-enabling the component drops the states it recorded, so the click from Options
            // finds no earlier state.
            back.SetActive(false);
            back.SetActive(true);
            Click(back);
            Assert.Equal("Options", States);
        }

        [Fact]
        public void FlowButtonGoesToTheMostRecentlyLeftTargetOfTheCurrentState()
        {
            Configuration();
            View("Main");
            // From Main the flow leads to Options; from Options it leads to whichever of Main and
            // Credits was left last; Credits has no entry.
            var flow = Fill<StateFlowComponent>(Make("Flow", typeof(StateFlowComponent)),
                "{'_stateFlowList': [{'_fromState': 'Main', '_toState': 'Options'}, {'_fromState': 'Options', '_toState': 'Main, Credits'}]}");
            Start();

            Click(flow);
            Assert.Equal("Options", States);
            var context = new UIContext();
            Manager.ChangeState("Credits", pUiContext: context);
            Manager.ChangeState("Options", pUiContext: new UIContext());
            Click(flow);
            Assert.Equal("Credits", States);
            Assert.Same(context, Manager.CurrentStateContextMap[0].Value);

            // With no flow from Credits, the click only logs an error.
            Click(flow);
            Assert.Contains("Could not find a state to go to", Log);
            Assert.Equal("Credits", States);
        }
    }
}
