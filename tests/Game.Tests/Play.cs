using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

// The engine stand-in is one shared world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the scene that host/ builds with its own save folder, and drives it by frames and
    /// taps; captures what the game prints.
    /// </summary>
    public class Play : IDisposable
    {
        public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;

        public Play()
        {
            Directory.CreateDirectory(SaveDir);
            Application.persistentDataPath = SaveDir;
            Console.SetOut(output);
        }

        /// <summary>What the game printed so far.</summary>
        public string Output => output.ToString();

        /// <summary>Builds the scene and runs until the first stage is playable (after the first start's tutorial).</summary>
        public Play Start(Scene.Options options = null, float seconds = 10f)
        {
            options ??= new Scene.Options();
            options.saveDir = SaveDir;
            Scene.Load(options);
            Wait(seconds);
            return this;
        }

        public void Wait(float seconds) => EngineHost.Run(seconds);

        public void Tap(string name) => Assert.True(Program.Tap(name), "no active button " + name);

        public string Show() => Program.Show();

        public void Dispose()
        {
            EngineHost.UnloadScene();
            Console.SetOut(console);
            Directory.Delete(SaveDir, true);
        }
    }
}
