// Stand-in of Unity's UnityEngine.Application for running the game here. persistentDataPath is the
// folder named by GAME_DATA_DIR, else a folder under the user's home.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".survival-game");
                }

                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// isPlaying and isEditor are fixed as in a built player; in Unity's editor, isEditor is
        /// true and isPlaying follows Play mode.
        /// </summary>
        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static int targetFrameRate { get; set; }

        internal static void RaiseLogMessage(string text, LogType type)
        {
            if (logMessageReceived != null)
            {
                logMessageReceived(text, string.Empty, type);
            }
        }
    }
}
