using System;
using System.Collections.Generic;
using System.Reflection;
using CompleteProject;
using Dortefen.Fade;
using Dortefen.PageFlow;
using Dortefen.Sound;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The scene that the Unity player would load, built in code: its root objects and the
    /// settings that Unity takes from the device or the build.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// The start's options.
        /// </summary>
        public class Options
        {
            public bool isIos;
            public SystemLanguage language = SystemLanguage.English;
            public string saveDir;
            public List<string> debugFields = new List<string>();
            public int editWave = -1;
        }

        /// <summary>
        /// Version number of the save data, as the scene's GameInitManager holds it.
        /// </summary>
        public const string VersionNo = "1.0.0";

        /// <summary>
        /// Unloads whatever is loaded and builds the scene anew; the first frame runs Start.
        /// </summary>
        public static void Load(Options options)
        {
            EngineHost.UnloadScene();
            Application.platform = options.isIos ? RuntimePlatform.IPhonePlayer : RuntimePlatform.Android;
            Application.systemLanguage = options.language;
            if (options.saveDir != null)
            {
                Application.persistentDataPath = options.saveDir;
            }
            bool isEdit = options.editWave >= 0;
            EngineHost.SceneName = isEdit ? "EditScene" : "Main";

            DebugManager debug = Add<DebugManager>("DebugManager");
            foreach (string field in options.debugFields)
            {
                SetField(debug, field);
            }
            Add<SoundManager>("SoundManager");
            Add<SoundPlayManager>("SoundPlayManager");
            Add<FadeManager>("FadeManager");
            Add<ShareManager>("ShareManager");
            Add<StorePageManager>("StorePageManager");

            GameObject uiBase = new GameObject("UIBaseParent");
            foreach (string name in new[] { "BGScreenParent", "MainScreenParent", "UIScreenParent", "UIPopupParent" })
            {
                new GameObject(name).transform.SetParent(uiBase.transform, false);
            }

            if (isEdit)
            {
                // The edit scene holds the game screen with the wave placed in it, and GameManager
                // starts itself.
                GameObject game = Object.Instantiate(Resources.Load<GameObject>("Screen/Main/Main_Game"), GameObject.Find("MainScreenParent").transform);
                game.name = "Main_Game";
                WaveManager waves = game.GetComponentInChildren<WaveManager>();
                GameObject[] list = (GameObject[])typeof(WaveManager).GetField("normalWaveList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(waves);
                Object.Instantiate(list[options.editWave], GameObject.Find("EnemyParent").transform);
                return;
            }

            GameObject flow = new GameObject("PageFlowManager");
            flow.AddComponent<PageFlowFadeManager>();
            flow.AddComponent<PageFlowSoundManager>();
            flow.AddComponent<PageFlowManager>();
            Add<BackFlowInfoManager>("BackFlowInfoManager");
            PageFlowEntryPoint entry = Add<PageFlowEntryPoint>("PageFlowEntryPoint");
            entry.startScreenId = "Game";
            entry.startLogic = new TextAsset("") { name = nameof(FlowLogic_GameStart) };
            entry.automaticStart = false;
            // The store id that the scene's inspector sets (ReviewManager has no default).
            typeof(ReviewManager).GetField("_androidID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Add<ReviewManager>("ReviewManager"), "com.example.game");
            Add<NotificationManager>("NotificationManager");
            Add<Purchaser>("Purchaser");
            Add<GameInitManager>("GameInitManager").verNo = VersionNo;
        }

        static T Add<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        /// <summary>
        /// Sets a DebugManager field from "FIELD" (a flag set on) or "FIELD=VALUE".
        /// </summary>
        static void SetField(DebugManager debug, string option)
        {
            string[] parts = option.Split('=', 2);
            FieldInfo field = typeof(DebugManager).GetField(parts[0]);
            if (field == null)
            {
                throw new ArgumentException("no DebugManager field " + parts[0]);
            }
            string text = parts.Length > 1 ? parts[1] : "true";
            object value = field.FieldType.IsEnum ? Enum.Parse(field.FieldType, text) : Convert.ChangeType(text, field.FieldType);
            field.SetValue(debug, value);
        }
    }
}
