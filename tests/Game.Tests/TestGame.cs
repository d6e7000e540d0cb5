using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Controllers;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Starts the game as the host does, on a fresh stand-in world with its own data folder, and
    /// keeps the errors it logs.
    /// </summary>
    public static class TestGame
    {
        public static readonly List<string> Errors = new List<string>();

        static TestGame()
        {
            Application.logMessageReceived += (condition, stackTrace, type) =>
            {
                if (type == LogType.Error || type == LogType.Exception)
                {
                    Errors.Add(condition);
                }
            };
        }

        /// <summary>
        /// With keepData the game finds the data of the previous start, as a player reopening it.
        /// The scene action places the scene's own objects before the game starts, as Unity loads
        /// them with the scene.
        /// </summary>
        public static GameManager Start(bool keepData = false, Action scene = null)
        {
            // A save job the last game queued must not write into this one.
            WaitForSaveJobs();
            EngineLoop.Reset();
            Errors.Clear();
            if (keepData == false)
            {
                string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", folder);
            }

            if (scene != null)
            {
                scene();
            }

            return new GameObject("GameManager").AddComponent<GameManager>();
        }

        /// <summary>
        /// Saves as the game does and waits for the save job and the next frame to write it.
        /// </summary>
        public static void Save(GameManager game)
        {
            var network = game.DataManager.NetworkPart.NetworkApi;
            WaitForSaveJobs();
            network.HasUpdate = false;
            game.DataManager.MainGameLogic.SaveLoadManager.SaveGame();
            var watch = Stopwatch.StartNew();
            while (network.HasUpdate == false && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                Thread.Sleep(10);
            }

            EngineLoop.Step(1f / 30f);
        }

        private static void WaitForSaveJobs()
        {
            var watch = Stopwatch.StartNew();
            while (ThreadPool.PendingWorkItemCount > 0 && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                Thread.Sleep(5);
            }

            Thread.Sleep(20);
        }

        /// <summary>
        /// The point of the loaded scene's ground at x, z, raised by the height given.
        /// </summary>
        public static Vector3 Ground(float x, float z, float above = 0f)
        {
            var point = new Vector3(x, 0f, z);
            point.y = Terrain.activeTerrain.SampleHeight(point) + above;
            return point;
        }

        public static void Run(float seconds)
        {
            for (float time = 0f; time < seconds; time += 1f / 30f)
            {
                EngineLoop.Step(1f / 30f);
            }
        }
    }
}
