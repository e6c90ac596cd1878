using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>
    /// A fresh game in the host's scene for each test, with its own save folder; the test plays it with
    /// the host's commands and fails on any exception the game throws in a frame.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly string m_SaveFolder = Path.Combine(Path.GetTempPath(), "voyage-test-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", m_SaveFolder);
            Scene.Load();
        }

        /// <summary>Runs host commands, one a line, and fails on a command the host refuses.</summary>
        protected string Run(params string[] commands)
        {
            string printed = "";
            foreach (string command in commands)
            {
                string output = Scene.Run(command);
                Assert.DoesNotContain("error: ", output);
                printed += output;
            }
            return printed;
        }

        /// <summary>Engine frames without real time passing (engine timers, tweens, windows).</summary>
        protected void Frames(int count)
        {
            Scene.Frames(count);
        }

        /// <summary>The app closes and starts again on the same save folder.</summary>
        protected void Restart()
        {
            Scene.End();
            Scene.Load();
        }

        /// <summary>Waits until the tutorial's skip button shows, and skips the whole tutorial.</summary>
        protected void SkipTutorial()
        {
            Frames(400);
            Run("click CanvasManager/m_PopUICanvas/TutorialWindow(Clone)/m_SkipButton");
        }

        protected static T Get<T>(string path) where T : Component
        {
            return Scene.Find(path).GetComponent<T>();
        }

        protected static string TextOf(string path)
        {
            return Get<UnityEngine.UI.Text>(path).text;
        }

        protected static bool Shown(string path)
        {
            GameObject go = Scene.Find(path);
            return go != null && go.activeInHierarchy;
        }

        public void Dispose()
        {
            Assert.Empty(EngineLoop.Exceptions);
            EngineLoop.Unload();
            if (Directory.Exists(m_SaveFolder))
            {
                Directory.Delete(m_SaveFolder, true);
            }
        }
    }
}
