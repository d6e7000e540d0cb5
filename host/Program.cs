using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Plays Unity's part: loads the first scene (its object with GameManager on it), or the scene
    /// named after the seconds, and steps frames at 30 a second for the seconds given, then closes
    /// the game as Unity does. Exits with 1 if the game logged an error.
    /// </summary>
    public static class Program
    {
        private const float FrameTime = 1f / 30f;

        private const string FirstScene = "Game";

        public static int Main(string[] args)
        {
            float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
            int errors = 0;
            Application.logMessageReceived += (condition, stackTrace, type) =>
            {
                if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
                {
                    errors++;
                }
            };

            // As in Unity, the game's scripts are loaded before its first scene.
            Assembly.Load("Game");
            SceneManager.LoadScene(args.Length > 1 ? args[1] : FirstScene);
            for (float time = 0f; time < seconds; time += FrameTime)
            {
                EngineLoop.Step(FrameTime);
            }

            EngineLoop.Quit();

            Debug.Log(string.Format("Ran {0} frames, {1} errors", Time.frameCount, errors));
            return errors == 0 ? 0 : 1;
        }
    }
}
