// An example of the page-flow library (src/Dortefen/PageFlow): the scene's roots built as host/Scene.cs
// builds them, three screens from this example's Resources (Screen/Main/Main_<id>, each holding its
// buttons), and one press of each flow button through the engine stand-in's pointer calls: a
// PageFlowButton, a PageMultiFlowButton, a PageFlowLongPressButton released early and then held, and
// PageBackFlowButton back through BackFlowInfoManager's stack. After each press it prints the screens
// under the main screen parent, the active one marked with *. The first screen's button flows with
// ScreenDisable, so that screen stays, inactive, under the second; the others replace the screen.
using System;
using System.Linq;
using Dortefen.Fade;
using Dortefen.PageFlow;
using Dortefen.Sound;
using UnityEngine;

namespace PageFlowExample
{
    /// <summary>
    /// Opens the first screen, then presses the buttons one after the other.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Time a flow takes: a fade out and a fade in of 0.3 s each, and the frames between.
        /// </summary>
        const float FlowSeconds = 1f;

        public static int Main()
        {
            Load();
            EngineHost.Run(FlowSeconds);
            Print("start: PageFlowEntryPoint opens First");

            Tap("Next");
            Find("More").GetComponent<PageMultiFlowButton>().SetFlowData(new FlowBaseLogic(), "Third");
            Tap("More");
            Hold("Home", ButtonBase.LongPressSeconds / 2f);
            Hold("Home", ButtonBase.LongPressSeconds + 0.1f);
            // Back to Third and Second from the stack. The entry point does not stack the first
            // screen, so the last press flows to the back button's own next screen, First.
            for (int i = 0; i < 3; i++)
            {
                Tap("Back");
            }
            return 0;
        }

        /// <summary>
        /// The scene's roots, as host/Scene.cs builds them: the sound and fade managers that the page
        /// flow's own managers play through, the screen parents, PageFlowManager, BackFlowInfoManager
        /// and PageFlowEntryPoint, which opens the first screen at its Start.
        /// </summary>
        static void Load()
        {
            Add<SoundManager>("SoundManager");
            Add<SoundPlayManager>("SoundPlayManager");
            Add<FadeManager>("FadeManager");

            GameObject uiBase = new GameObject("UIBaseParent");
            foreach (string name in new[] { "BGScreenParent", "MainScreenParent", "UIScreenParent", "UIPopupParent" })
            {
                new GameObject(name).transform.SetParent(uiBase.transform, false);
            }

            GameObject flow = new GameObject("PageFlowManager");
            flow.AddComponent<PageFlowFadeManager>();
            flow.AddComponent<PageFlowSoundManager>();
            flow.AddComponent<PageFlowManager>();
            // The back stack is off by default; the scene's inspector switches it on.
            Add<BackFlowInfoManager>("BackFlowInfoManager").isEnabledBackFlow = true;
            PageFlowEntryPoint entry = Add<PageFlowEntryPoint>("PageFlowEntryPoint");
            entry.startScreenId = "First";
            entry.startLogic = Resources.Load<TextAsset>("Logic/" + typeof(FlowBaseLogic).FullName);
        }

        static T Add<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        /// <summary>
        /// The active button with that name on the screen shown.
        /// </summary>
        static GameObject Find(string name)
        {
            return EngineHost.AllObjects.Single(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>
        /// Presses and releases the button, then lets the flow run.
        /// </summary>
        static void Tap(string name)
        {
            GameObject button = Find(name);
            string pressed = button.GetComponent<ButtonBase>().GetType().Name + " " + name;
            EngineHost.Tap(button);
            EngineHost.Run(FlowSeconds);
            Print(pressed);
        }

        /// <summary>
        /// Holds the button down for that many seconds, releases it, then lets a flow run.
        /// </summary>
        static void Hold(string name, float seconds)
        {
            GameObject button = Find(name);
            string pressed = string.Format("{0} {1}, held {2} s", button.GetComponent<ButtonBase>().GetType().Name, name, seconds);
            EngineHost.PointerDown(button);
            EngineHost.Run(seconds);
            EngineHost.PointerUp(button);
            EngineHost.Run(FlowSeconds);
            Print(pressed);
        }

        /// <summary>
        /// What was pressed, and the screens under the main screen parent (* the active one).
        /// </summary>
        static void Print(string pressed)
        {
            var screens = GameObjectManager.GetMainScreenParentObj().transform.Cast<Transform>()
                .Select(t => t.name + (t.gameObject.activeSelf ? " *" : ""));
            Console.WriteLine("{0,-45} {1}", pressed, string.Join(", ", screens));
        }
    }
}
