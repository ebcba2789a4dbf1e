/*
 * Drives the page-flow buttons and the back stack in a running test scene and checks which screen
 * objects sit under the main screen parent afterwards. Each test starts a Play, then sets back
 * flow on or off. Buttons are built at the scene root and their private inspector fields are
 * written by reflection. Each press is a tap followed by one second of frames. ScreenLogic adds
 * one "Screen_<id>" child per flow, so Screens() shows what the flow pattern did to the previous
 * screen and where a back press led.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using Dortefen.PageFlow;
using UnityEngine;
using Xunit;
using Pattern = Dortefen.PageFlow.PageFlowConst.PageFlowPattern;

namespace Game.Tests
{
    /// <summary>
    /// A test screen: the flow builds an object "Screen_&lt;id&gt;" under the main screen parent.
    /// </summary>
    public class ScreenLogic : FlowBaseLogic
    {
        /// <summary>
        /// Runs once per flow step and adds the next screen object. The yield break ends the
        /// coroutine after its first step, so the object exists as soon as the flow resumes it.
        /// </summary>
        public override IEnumerator ExecuteIntermediateProcess()
        {
            // Passing false to SetParent keeps the new object's local transform instead of
            // preserving its world position. The object lands as a direct child of the main screen
            // parent, which is where Screens() reads it.
            new GameObject("Screen_" + NextScreenId).transform.SetParent(GameObjectManager.GetMainScreenParentObj().transform, false);
            yield break;
        }
    }

    /// <summary>
    /// The page-flow buttons and the back stack, moving between test screens from the game
    /// that host/ starts.
    /// </summary>
    public class PageFlowTests
    {
        /// <summary>A flow button at the scene root, set as the inspector would.</summary>
        static T Button<T>(string screen, Pattern pattern = Pattern.Normal, bool stack = true) where T : ButtonBase
        {
            // The button's GameObject has no parent, so it sits at the scene root and not under
            // the screen parent that Screens() lists.
            T button = new GameObject(typeof(T).Name).AddComponent<T>();
            // The text asset's name holds ScreenLogic's assembly-qualified type name. The
            // Screen_<id> objects the tests expect appear only through ScreenLogic, so this name
            // is what the flow resolves its logic from.
            Set(button, "flowLogic", new TextAsset("") { name = typeof(ScreenLogic).AssemblyQualifiedName });
            Set(button, "flowPattern", pattern);
            Set(button, "isStackBackFlow", stack);
            Set(button, "nextScreenId", screen);
            return button;
        }

        /// <summary>
        /// Writes a private field by name wherever it is declared in the type chain. With
        /// DeclaredOnly, a private field is found only on the type that declares it, so the loop
        /// walks from the runtime type up to object. If no type declares the name, nothing is
        /// written and no error is raised.
        /// </summary>
        static void Set(object target, string name, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)?.SetValue(target, value);
            }
        }

        /// <summary>
        /// The one-second wait lets the flow's coroutines and any fades finish before the test
        /// reads the screens.
        /// </summary>
        static void Press(Play play, ButtonBase button)
        {
            EngineHost.Tap(button.gameObject);
            play.Wait(1f);
        }

        /// <summary>The screens under the main screen parent: name, and whether active.</summary>
        static string Screens() => string.Join(" ", GameObjectManager.GetMainScreenParentObj().transform.Cast<Transform>()
            .Select(t => t.name + (t.gameObject.activeSelf ? "" : "(off)")));

        /// <summary>
        /// The back-flow switch is set only after Start has built the scene and run its startup
        /// time, so the test's value is the one in force for the presses that follow.
        /// </summary>
        static Play Start(bool backFlow = true)
        {
            Play play = new Play().Start();
            BackFlowInfoManager.Instance.isEnabledBackFlow = backFlow;
            return play;
        }

        [Fact]
        public void FlowButtonsMoveBetweenScreensAndBackFlowReturns()
        {
            using var play = Start();
            Press(play, Button<PageFlowButton>("A"));
            Assert.Equal("Screen_A", Screens());

            // A plain tap on the long-press button does not move the flow; only holding the
            // pointer down for 0.6 seconds and then releasing it does.
            var longPress = Button<PageFlowLongPressButton>("B");
            Press(play, longPress);
            Assert.Equal("Screen_A", Screens());
            EngineHost.PointerDown(longPress.gameObject);
            play.Wait(0.6f);
            EngineHost.PointerUp(longPress.gameObject);
            play.Wait(1f);
            Assert.Equal("Screen_B", Screens());

            // The multi-flow button has no screen id of its own; SetFlowData gives it both the
            // logic and the target "C".
            var multi = Button<PageMultiFlowButton>(null);
            multi.SetFlowData(new ScreenLogic(), "C");
            Press(play, multi);
            Assert.Equal("Screen_C", Screens());

            // The same back button is pressed three times. Going through C, B and A, each press
            // returns one screen down the stack. Only when no entry is left does it fall back to
            // its own "Home".
            var back = Button<PageBackFlowButton>("Home");
            Press(play, back);
            Assert.Equal("Screen_B", Screens());
            Press(play, back);
            Assert.Equal("Screen_A", Screens());
            Press(play, back);
            Assert.Equal("Screen_Home", Screens());
        }

        [Theory]
        [InlineData(Pattern.Normal, "Screen_B")]
        [InlineData(Pattern.ScreenDisable, "Screen_A(off) Screen_B")]
        [InlineData(Pattern.BackScreenActive, "Screen_A Screen_B")]
        public void FlowPatternDecidesWhatHappensToTheCurrentScreen(Pattern pattern, string screens)
        {
            // Normal removes Screen_A, ScreenDisable keeps it but inactive (shown as "(off)"), and
            // BackScreenActive keeps it active beside Screen_B.
            using var play = Start();
            Press(play, Button<PageFlowButton>("A"));
            Press(play, Button<PageFlowButton>("B", pattern));
            Assert.Equal(screens, Screens());
        }

        [Theory]
        [InlineData(true, true, "Screen_A")]
        [InlineData(true, false, "Screen_Home")]
        [InlineData(false, true, "Screen_Home")]
        public void BackFlowNeedsAnEntryBelowTheCurrentScreen(bool enabled, bool stackB, string afterBack)
        {
            // A back entry exists only when back flow is enabled and B was pushed with stacking
            // on. In the other two rows, the back press ends on the button's own "Home" screen.
            using var play = Start(enabled);
            Press(play, Button<PageFlowButton>("A"));
            Press(play, Button<PageFlowButton>("B", stack: stackB));
            Assert.Equal(enabled && stackB, BackFlowInfoManager.Instance.ExistBackStack());
            Press(play, Button<PageBackFlowButton>("Home"));
            Assert.Equal(afterBack, Screens());
        }

        [Fact]
        public void CustomPushReplacesTheCurrentEntryAndBackFlowKeepsTheTarget()
        {
            // After A and B, a custom entry targeting C is pushed. One back press still lands on
            // Screen_A and leaves the back stack empty.
            using var play = Start();
            Press(play, Button<PageFlowButton>("A"));
            Press(play, Button<PageFlowButton>("B"));
            BackFlowInfoManager.Instance.PushCustomBackFlowStack(new ScreenLogic { NextScreenId = "C" }, PageFlowConst.PageFlowFadePattern.AllFade, Pattern.Normal);
            var back = Button<PageBackFlowButton>("Home");
            Press(play, back);
            Assert.Equal("Screen_A", Screens());
            Assert.False(BackFlowInfoManager.Instance.ExistBackStack());
        }
    }
}
