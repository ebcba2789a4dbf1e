// Stand-in for the Unity engine: Time, Application, Screen, ScreenCapture, Debug, LayerMask and SceneManager, with the settings the start sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Frame time: every frame is 1/60 s; deltaTime is that times timeScale (fixedDeltaTime inside FixedUpdate).
    /// </summary>
    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;
        internal static bool inFixedUpdate;
        private static float scale = 1f;

        internal static float frameDeltaTime;

        public static float deltaTime => inFixedUpdate ? fixedDeltaTime : frameDeltaTime;
        public static float unscaledDeltaTime => FrameSeconds;
        public static float fixedDeltaTime => FrameSeconds;
        internal static double timeD, unscaledTimeD;

        public static float time => (float)timeD;
        public static float unscaledTime => (float)unscaledTimeD;
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; internal set; }

        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
    }

    /// <summary>Device platform.</summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    /// <summary>Device language, in Unity's order.</summary>
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }

    /// <summary>
    /// Application settings. platform, systemLanguage and persistentDataPath are settable here (the start sets them).
    /// </summary>
    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Prints "OpenURL url" on standard output.</summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL " + url);
    }

    /// <summary>Screen size in pixels; settable here (default 750 x 1334).</summary>
    public static class Screen
    {
        public static int width { get; set; } = 750;
        public static int height { get; set; } = 1334;
    }

    /// <summary>Screenshots. Nothing is drawn, so the file is a 1x1 blank PNG.</summary>
    public static class ScreenCapture
    {
        static readonly byte[] blankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        /// <summary>Writes the screenshot to the file name, relative to persistentDataPath as on a device.</summary>
        public static void CaptureScreenshot(string filename) =>
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), blankPng);
    }

    /// <summary>Log output, written to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    /// <summary>
    /// Layer names: Unity's built-in ones plus those of Resources/LayerSettings.json ({"layers": {"8": "Background"}}).
    /// </summary>
    public struct LayerMask
    {
        private static Dictionary<int, string> names;

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        private static Dictionary<int, string> Names
        {
            get
            {
                if (names != null) return names;
                names = new Dictionary<int, string> { { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" } };
                string file = Path.Combine(Resources.RootPath, "LayerSettings.json");
                if (File.Exists(file))
                {
                    using var doc = JsonDocument.Parse(File.ReadAllText(file));
                    foreach (var p in doc.RootElement.GetProperty("layers").EnumerateObject()) names[int.Parse(p.Name)] = p.Value.GetString();
                }
                return names;
            }
        }

        /// <summary>Layer index of a name, -1 when unknown.</summary>
        public static int NameToLayer(string layerName)
        {
            foreach (var p in Names)
            {
                if (p.Value == layerName) return p.Key;
            }
            return -1;
        }

    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>A scene; only its name (EngineHost.SceneName).</summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>The active scene, whose name the start sets through EngineHost.SceneName.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = EngineHost.SceneName };
    }
}
