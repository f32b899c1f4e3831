/*
 * Tests the state debugger view against a hand-built copy of its prefab: a view whose layer
 * template holds a title, a disable toggle and a state template toggle, all the toggles joined
 * into one toggle group. Its shown entries are read back as text, one string per layer. The first
 * test covers a view left without its template, showing and hiding by key and by direct call, and
 * how clicks and state changes keep the stars in step. The second checks that configuration-load
 * messages are logged only while that debug setting is on.
 */
using System.Linq;
using Branevia.Pattern.Singleton;
using Branevia.UI.Debugger;
using Branevia.UI.Debugger.Layer;
using Branevia.UI.Debugger.Layer.State;
using Branevia.UI.Debugger.State;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Branevia.UI.Tests
{
    public class DebuggerTests : World
    {
        /// <summary>
        /// The debugger's objects, as its prefab lays them out.
        /// </summary>
        private GameObject Debugger()
        {
            // The later parts hang under the objects passed ahead of their types, which is how the
            // layer's own GetComponentsInChildren call below finds the toggles.
            var debugger = Make("Debugger", typeof(StateDebuggerView));
            var layer = Make("layer template", debugger, typeof(LayerDebugComponent), typeof(ToggleGroup));
            Make("title", layer, typeof(Text));
            // The JSON names objects by name, so the toggle and the label of each field pair come
            // from the same object.
            Fill<DisableLayerDebugComponent>(Make("disable", layer, typeof(Toggle), typeof(Text), typeof(DisableLayerDebugComponent)),
                "{'_stateToggle': 'disable', '_buttonText': 'disable'}");
            Fill<ChangeStateDebugComponent>(Make("state template", layer, typeof(Toggle), typeof(Text), typeof(ChangeStateDebugComponent)),
                "{'_stateToggle': 'state template', '_buttonText': 'state template'}");
            // Inactive toggles are included so the templates join the group too; sharing the
            // layer's ToggleGroup keeps one toggle on per entry, as the single star in each
            // asserted entry shows.
            foreach (var toggle in layer.GetComponentsInChildren<Toggle>(true))
            {
                toggle.group = layer.GetComponent<ToggleGroup>();
            }
            Fill<LayerDebugComponent>(layer, "{'_titleText': 'title', '_disableLayerDebugComponent': 'disable', '_changeStateDebugComponent': 'state template'}");
            return Fill<StateDebuggerView>(debugger, "{'_layerDebugComponent': 'layer template'}");
        }

        /// <summary>
        /// Each shown layer entry: its title, then its toggles' labels, the ones on marked with a star.
        /// </summary>
        private static string[] Entries(GameObject pDebugger)
        {
            // Only active objects count, so the inactive templates are left out; the title's Text
            // comes first because it is made before the toggles. For example, "Layer 0:Layer 0
            // Main* Options Credits" reads as title "Layer 0", then four toggle labels with Main
            // on.
            return pDebugger.GetComponentsInChildren<LayerDebugComponent>(false).Select(pEntry => pEntry.GetComponentsInChildren<Text>(false)[0].text + ":" +
                string.Join(" ", pEntry.GetComponentsInChildren<Toggle>(false).Select(pToggle => pToggle.GetComponent<Text>().text + (pToggle.isOn ? "*" : "")))).ToArray();
        }

        private static GameObject Toggle(GameObject pDebugger, int pEntry, string pLabel)
        {
            // The title and a toggle can share a text such as "Layer 1", so the Toggle check keeps
            // the click off the title.
            return pDebugger.GetComponentsInChildren<LayerDebugComponent>(false)[pEntry].GetComponentsInChildren<Text>(false)
                .First(pText => pText.text == pLabel && pText.GetComponent<Toggle>() != null).gameObject;
        }

        [Fact]
        public void TheDebuggerListsLayersAndSwitchesStates()
        {
            Configuration();
            View("Main");
            // This view gets no Fill, so its template field stays empty; after Start that is
            // logged and the view ends without its component.
            var broken = Make("Broken", typeof(StateDebuggerView));
            var debugger = Debugger();
            Start();
            Assert.Contains("Layer Template not serialized", Log);
            Assert.Null(broken.GetComponent<StateDebuggerView>());

            // A pressed key is down only in the next frame, so a frame runs before each check.
            Host.PressKey(KeyCode.LeftBracket);
            Host.Frame();
            Assert.True(debugger.activeSelf);
            Assert.Equal(new[] { "Layer 0:Layer 0 Main* Options Credits", "Layer 1:Layer 1* Popup" }, Entries(debugger));

            // The click switches layer 0 to Options; ChangeState then moves layer 1 to Popup, and
            // both entries follow with no click on the debugger.
            Click(Toggle(debugger, 0, "Options"));
            Assert.Equal("Options,DEBUG_STATE_TEMP", States);
            Manager.ChangeState("Popup");
            Assert.Equal(new[] { "Layer 0:Layer 0 Main Options* Credits", "Layer 1:Layer 1 Popup*" }, Entries(debugger));
            // Clicking layer 1's first toggle leaves States exactly as the Options click left it.
            Click(Toggle(debugger, 1, "Layer 1"));
            Assert.Equal("Options,DEBUG_STATE_TEMP", States);

            Host.PressKey(KeyCode.RightBracket);
            Host.Frame();
            Assert.False(debugger.activeSelf);
            // Hiding also deactivates every layer entry, the template included.
            Assert.DoesNotContain(debugger.GetComponentsInChildren<LayerDebugComponent>(true), pEntry => pEntry.gameObject.activeSelf);

            debugger.GetComponent<StateDebuggerView>().ShowDebug();
            // Showing again yields two entries, not four, so the entries built on the first
            // showing are not added to.
            Assert.Equal(2, Entries(debugger).Length);
            debugger.GetComponent<StateDebuggerView>().HideDebug();
            Assert.False(debugger.activeSelf);
        }

        [Fact]
        public void ConfigurationLoadLoggingFollowsTheDebugSetting()
        {
            // The flag is switched off again before the second world, whose otherwise identical
            // start must then log no such message.
            Singleton<UIDebugStateManager>.Instance.EnableDebug(EUIDebugState.ConfigurationLoad);
            // The fragment begins with a comma because it is added to the configuration's own
            // fields.
            Configuration(", '_forceActiveViews': true");
            View("Main");
            Start();
            Assert.Contains("Trying to set default states", Log);
            Assert.Contains("View Main set as False", Log);
            Assert.Contains("View count 1 hidden views 0", Log);

            Singleton<UIDebugStateManager>.Instance.DisableDebug(EUIDebugState.ConfigurationLoad);
            NewWorld();
            Configuration();
            View("Main");
            Start();
            Assert.DoesNotContain("Trying to set default states", Log);
        }
    }
}
