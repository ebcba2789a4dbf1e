/*
 * Turns the command-line options into Scene.Options, builds the scene and steps one frame, then
 * reads standard input line by line and runs each line as a command until input ends or "quit"
 * comes. Tap and Show are the two commands that look at the scene: Tap presses a button found by
 * its object name, and Show reports what is on screen. An unknown option ends the start with exit
 * code 2; otherwise the exit code is 0.
 */
using System;
using System.Globalization;
using System.Linq;
using Dortefen.PageFlow;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The start: plays the part of the Unity player. Builds the scene, then runs frames and turns
    /// typed commands into taps.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scene.Options options = new Scene.Options();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--ios": options.isIos = true; break;
                    // The option's value is the next argument, which ++i consumes so the loop does
                    // not read it as an option; the enum is parsed ignoring case, so "--lang
                    // japanese" works.
                    case "--lang": options.language = Enum.Parse<SystemLanguage>(args[++i], true); break;
                    case "--save": options.saveDir = args[++i]; break;
                    case "--debug": options.debugFields.Add(args[++i]); break;
                    // The option takes a 1-based wave number and stores it 0-based: "--edit 3"
                    // gives editWave 2. Scene.Load builds the edit scene only for editWave 0 or
                    // more, so "--edit 0" gives -1 and loads the normal scene.
                    case "--edit": options.editWave = int.Parse(args[++i]) - 1; break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }
            Scene.Load(options);
            // Scene.Load only builds the objects; this first frame runs their Start, before any
            // command is read.
            EngineHost.Step();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // The count of 2 keeps the rest of the line as a single argument, so "tap Play
                // Button" looks for the name "Play Button". A blank line gives no words and is
                // skipped below.
                string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                string arg = words.Length > 1 ? words[1] : "";
                switch (words[0])
                {
                    case "tap":
                        if (!Tap(arg))
                        {
                            Console.WriteLine("no active button " + arg);
                        }
                        break;
                    // The invariant culture makes "0.5" mean half a second whatever the machine's
                    // number format is.
                    case "wait": EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                    case "show": Console.Write(Show()); break;
                    case "pause": EngineHost.SendApplicationPause(true); break;
                    case "resume": EngineHost.SendApplicationPause(false); break;
                    case "quit": return 0;
                    default: Console.WriteLine("commands: tap NAME, wait SECONDS, show, pause, resume, quit"); break;
                }
            }
            return 0;
        }

        /// <summary>
        /// Presses the active button with that name (the newest one, as it is drawn on top),
        /// then runs one frame.
        /// </summary>
        public static bool Tap(string name)
        {
            // Objects that share the name but are inactive, have no Button or are not interactable
            // are passed over, so the name need not be unique in the scene.
            Button button = EngineHost.AllObjects
                .Where(o => o.name == name && o.activeInHierarchy)
                .Select(o => o.GetComponent<Button>())
                .LastOrDefault(b => b != null && b.interactable);
            if (button == null)
            {
                return false;
            }
            EngineHost.Tap(button.gameObject);
            EngineHost.Step();
            return true;
        }

        /// <summary>
        /// The texts, buttons and popups on screen, and the stage.
        /// </summary>
        public static string Show()
        {
            var objects = EngineHost.AllObjects.Where(o => o.activeInHierarchy).ToList();
            var text = new System.Text.StringBuilder();
            // Only enabled texts with some alpha and non-empty content are listed, so labels that
            // are faded out or empty are not shown.
            foreach (Text t in objects.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.enabled && t.color.a > 0f && !string.IsNullOrEmpty(t.text)))
            {
                text.AppendLine("text " + t.gameObject.name + ": " + t.text);
            }
            var buttons = objects.Select(o => o.GetComponent<Button>()).Where(b => b != null && b.interactable).Select(b => b.gameObject.name);
            text.AppendLine("buttons: " + string.Join(", ", buttons));
            // The popup line is left out when no popup parent is found.
            GameObject popups = GameObjectManager.GetUiPopupParentObj();
            if (popups != null)
            {
                text.AppendLine("popups: " + string.Join(", ", popups.transform.Cast<Transform>().Select(t => t.name)));
            }
            WaveManager waves = UnityEngine.Object.FindObjectOfType<WaveManager>();
            // The stage line appears only when a WaveManager exists and has a current wave
            // controller.
            if (waves != null && waves.GetNowWaveControllerObject() != null)
            {
                WaveController wave = waves.GetNowWaveControllerObject();
                PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();
                // The wave index is shown 1-based, and so is the record (ReachedMaxLevel + 1). The
                // hp list holds only enemies that are targets and not dead. With no
                // PlayerController found, the player is shown as "down".
                text.AppendLine(string.Format("stage {0}{1} theme {2}: enemies {3} (hp {4}), player {5}, record {6}",
                    waves.GetNowWave() + 1, UserData.isHellMode ? " hell" : "", UserData.nowStageThema,
                    wave.GetNowEnemyCount(), string.Join(" ", wave.GetComponentsInChildren<EnemyController>().Where(e => e.IsTarget() && !e.IsDead()).Select(e => e.NowHP)),
                    player == null ? "down" : "hp " + player.NowHP, (long)UserData.ReachedMaxLevel + 1));
            }
            return text.ToString();
        }
    }
}
