/*
 * Tests the UI extension components. The event system is checked alone. The pointer, toggle and
 * dropdown tests each wire components together through a shared event type name, drive them by
 * clicks, pointer events or toggle changes, and read the resulting animator state or toggle
 * values. Trigger changes land only when Host.Frame steps the animators, so each check on a
 * trigger-driven state follows a frame, while a Bool parameter is set at once.
 */
using System.Collections.Generic;
using System.Linq;
using Branevia.Pattern.Singleton;
using Branevia.UI.Base;
using Branevia.UI.Extension;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Branevia.UI.Tests
{
    public class ExtensionTests : World
    {
        [Fact]
        public void UIEventSystemDispatchesToItsListenersInOrder()
        {
            var eventSystem = Singleton<UIEventSystem>.Instance;
            var calls = new List<string>();
            // Each listener records its own name, the event type and the first parameter, giving
            // entries such as "first Tap1".
            UIEventSystem.UIEventListener first = (pType, pParams) => calls.Add("first " + pType + pParams[0]);
            UIEventSystem.UIEventListener second = (pType, pParams) => calls.Add("second " + pType + pParams[0]);
            eventSystem.AddEventListener("Tap", first);
            eventSystem.AddEventListener("Tap", second);

            // Tap 1 reaches both listeners in the order they were added. After first is removed,
            // Tap 2 reaches only second. "Nobody" has no listeners and records nothing.
            eventSystem.DispatchEvent("Tap", 1);
            eventSystem.RemoveEventListener("Tap", first);
            eventSystem.DispatchEvent("Tap", 2);
            eventSystem.DispatchEvent("Nobody", 3);
            Assert.Equal(new[] { "first Tap1", "second Tap1", "second Tap2" }, calls);
            // The last listener is removed so the instance ends with no listener from this test.
            eventSystem.RemoveEventListener("Tap", second);
        }

        [Fact]
        public void PointerEventsOnAnInteractableElementSetTheListenersTrigger()
        {
            // Both dispatcher entries share the Play type; the listener tells them apart by
            // pointer event type and maps click to the Clicked trigger and enter to Entered.
            var button = Fill<PointerEventDispatcher>(Make("Button", typeof(Button), typeof(PointerEventDispatcher)),
                "{'_eventList': [{'EventType': 'Play', 'PointerEventType': 'PointerClick'}, {'EventType': 'Play', 'PointerEventType': 'PointerEnter'}]}");
            var listener = Fill<PointerEventListener>(Make("Listener", typeof(PointerEventListener)), "{'_eventList': [" +
                "{'EventType': 'Play', 'PointerEventType': 'PointerClick', 'Animation': 'Clicked'}, {'EventType': 'Play', 'PointerEventType': 'PointerEnter', 'Animation': 'Entered'}]}");
            var animator = Animate(listener, "Clicked", "Entered");
            Start();

            // While the button is not interactable the click sets no trigger, and the animator
            // stays in its first state, Idle.
            button.GetComponent<Button>().interactable = false;
            Click(button);
            Host.Frame();
            Assert.True(Is(animator, "Idle"));
            button.GetComponent<Button>().interactable = true;
            Click(button);
            Host.Frame();
            Assert.True(Is(animator, "Clicked"));
        }

        [Fact]
        public void ToggleEventsSetTriggersAndTurnTogglesOnOrOff()
        {
            // Make is given no Toggle for these objects, yet each has one afterwards.
            var toggle = Fill<ToggleEventDispatcher>(Make("Toggle", typeof(ToggleEventDispatcher)), "{'_eventType': 'Sound'}");
            var onAnimator = Fill<ToggleEventListenerOnAnimator>(Make("Animator", typeof(ToggleEventListenerOnAnimator)),
                "{'_eventList': [{'EventType': 'Sound', 'OnBehavior': 'On', 'OffBehavior': 'Off'}]}");
            var animator = Animate(onAnimator, "On", "Off");
            // The mirror inverts the dispatcher: on turns it OFF and off turns it ON. With NONE
            // for both, the still toggle never changes. The mirror starts on, so the first change
            // visibly turns it off.
            var mirror = Fill<ToggleEventListenerOnToggle>(Make("Mirror", typeof(ToggleEventListenerOnToggle)),
                "{'_eventList': [{'EventType': 'Sound', 'OnBehavior': 'OFF', 'OffBehavior': 'ON'}]}");
            var still = Fill<ToggleEventListenerOnToggle>(Make("Still", typeof(ToggleEventListenerOnToggle)),
                "{'_eventList': [{'EventType': 'Sound', 'OnBehavior': 'NONE', 'OffBehavior': 'NONE'}]}");
            Fill<Toggle>(mirror, "{'_isOn': true}");
            Start();

            // Turning the dispatcher on sets the On trigger, turns the mirror off and leaves the
            // still toggle off.
            toggle.GetComponent<Toggle>().isOn = true;
            Host.Frame();
            Assert.True(Is(animator, "On"));
            Assert.Equal(new[] { false, false }, new[] { mirror.GetComponent<Toggle>().isOn, still.GetComponent<Toggle>().isOn });

            // Filling the field instead of setting isOn still reaches the listeners after a frame:
            // the animator goes to Off, the mirror comes back on, and the still toggle stays off.
            Fill<Toggle>(toggle, "{'_isOn': false}");
            Host.Frame();
            Assert.True(Is(animator, "Off"));
            Assert.Equal(new[] { true, false }, new[] { mirror.GetComponent<Toggle>().isOn, still.GetComponent<Toggle>().isOn });
        }

        [Fact]
        public void ToggleTriggerDrivesTheAnimatorsIsOn()
        {
            // Only the first object is complete. Missing has an animator without an isOn
            // parameter, and the other two lack an Animator or a Toggle; each gap is logged by the
            // assertions below.
            var toggle = Make("Toggle", typeof(Toggle), typeof(Animator), typeof(ToggleTrigger));
            toggle.GetComponent<Animator>().SetController("Idle", ("isOn", AnimatorControllerParameterType.Bool, null));
            var missing = Make("Missing", typeof(Toggle), typeof(Animator), typeof(ToggleTrigger));
            Animate(missing);
            Make("NoAnimator", typeof(Toggle), typeof(ToggleTrigger));
            Make("NoToggle", typeof(ToggleTrigger));
            Start();
            var animator = toggle.GetComponent<Animator>();

            // Bool parameters are stored at once, so this check needs no frame; the filled change
            // below is seen only after one.
            toggle.GetComponent<Toggle>().isOn = true;
            Assert.True(animator.GetBool(Animator.StringToHash("isOn")));
            Fill<Toggle>(toggle, "{'_isOn': false}");
            Host.Frame();
            Assert.False(animator.GetBool(Animator.StringToHash("isOn")));
            Assert.Contains("Could not find IsOn parameter on animator", Log);
            Assert.Contains("Unable to find a Animator", Log);
            Assert.Contains("Unable to find a Toggle", Log);
        }

        [Fact]
        public void DropdownPointerEventsSetItsTriggers()
        {
            // Each field names the trigger for one pointer situation, and the animator is given a
            // trigger for each of the four names.
            var dropdown = Fill<DropdownAnimatorTrigger>(Make("Dropdown", typeof(DropdownAnimatorTrigger)),
                "{'_active': 'Active', '_normal': 'Normal', '_highlight': 'Highlight', '_pressed': 'Pressed'}");
            var triggers = new[] { "Active", "Normal", "Highlight", "Pressed" };
            var animator = Animate(dropdown, triggers);
            Start();
            var states = new List<string>();
            // Each event is followed by a frame, then the state is read as the first trigger name
            // the animator is in. Traced: Enter gives Highlight, Down gives Pressed, Click gives
            // Active, Select gives Normal, Enter gives Highlight again, and Exit gives Normal.
            foreach (var pointerEvent in new[] { Host.PointerEvent.Enter, Host.PointerEvent.Down, Host.PointerEvent.Click, Host.PointerEvent.Select,
                Host.PointerEvent.Enter, Host.PointerEvent.Exit })
            {
                Host.Send(dropdown, pointerEvent);
                Host.Frame();
                states.Add(triggers.First(pTrigger => Is(animator, pTrigger)));
            }
            Assert.Equal(new[] { "Highlight", "Pressed", "Active", "Normal", "Highlight", "Normal" }, states);

            // After a trigger set straight on the animator, a second Exit in a row does not set
            // Normal, and the animator stays in Highlight.
            animator.SetTrigger("Highlight");
            Host.Frame();
            Host.Send(dropdown, Host.PointerEvent.Exit);
            Host.Frame();
            Assert.True(Is(animator, "Highlight"));
        }
    }
}
