using System;
using System.IO;
using com.shephertz.app42.paas.sdk.csharp;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>
    /// A fresh game in the host's scene for each test, with its own save folder and a freshly loaded App42 server; the test
    /// plays it with the host's commands and fails on any exception the game throws in a frame.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly string m_SaveFolder = Path.Combine(Path.GetTempPath(), "voyage-test-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", m_SaveFolder);
            App42API.LoadServer();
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

        /// <summary>The tutorial skipped and the main ship lying idle at the port, as after an arrival.</summary>
        protected void Docked(int port)
        {
            SkipTutorial();
            MainShipModel.Instance.MainShipInfo.CurrentPort = port;
            MainShipModel.Instance.ChangeStatus(EShipStatus.IDLE);
            PortModel.Instance.ReachedPort(port);
            UIManager.Instance.MainUI.MainShipStatusChange(EShipStatus.IDLE);
            Frames(5);
        }

        /// <summary>The tutorial skipped and its voyage ended and collected: the ship lies idle in Lisbon (port 1) at level 2.</summary>
        protected void DockInLisbon()
        {
            SkipTutorial();
            PassVoyage();
            Run("click UIManager/m_MainUI/m_Sail/m_NormalSailing/m_BtnCollect");
            CloseLevelUp();
        }

        /// <summary>The voyage's time passes (its time stamp moves back an hour) and the port or lighthouse slides in.</summary>
        protected void PassVoyage()
        {
            MainShipModel.Instance.MainShipInfo.CurrentRoute.LastBalanceTime -= 3600000;
            Frames(160);
        }

        protected void CloseLevelUp()
        {
            while (Shown("UIManager/m_LevelupUI"))
            {
                Run("click UIManager/m_LevelupUI/m_BtnClose");
            }
        }

        protected static UserInfo User
        {
            get { return UserInfoModel.Instance.UserInfo; }
        }

        /// <summary>The path of names from the root to the component's object.</summary>
        protected static string PathOf(Component target)
        {
            string path = target.name;
            for (Transform t = target.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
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

        public virtual void Dispose()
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
