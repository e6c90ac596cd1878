// Stand-in for UnityEngine.Application, Screen and SystemInfo: a phone with a 1080x1920 screen.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string productName
        {
            get { return "Program"; }
        }

        public static string version
        {
            get { return "1.0.0"; }
        }

        /// <summary>The environment variable PERSISTENT_DATA_PATH, else save/ in the working folder.</summary>
        public static string persistentDataPath
        {
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "save"); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        internal static bool s_QuitRequested;

        /// <summary>The host ends the run (OnApplicationPause, OnApplicationQuit): EngineLoop.QuitRequested.</summary>
        public static void Quit()
        {
            s_QuitRequested = true;
        }

        /// <summary>The phone opens the page: the host shows it.</summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("open url: " + url);
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize
        {
            get { return 2048; }
        }
    }
}
