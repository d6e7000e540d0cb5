using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Controllers;
using Controllers.Characters.PlayerControllers;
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

        /// <summary>
        /// Stands the player still at the position and turns the view to the target.
        /// </summary>
        public static void LookAt(PlayerViewController player, Vector3 position, Vector3 target)
        {
            player.LockMovement(true);
            player.CachedTransform.position = position;
            var direction = target - (position + new Vector3(0f, 1.6f, 0f));
            player.CachedTransform.eulerAngles = new Vector3(0f, Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, 0f);
            player.PlayerMovementController.CameraPivot.localRotation = Quaternion.Euler(-Mathf.Asin(direction.y / direction.magnitude) * Mathf.Rad2Deg, 0f, 0f);
            Run(0.1f);
        }

        /// <summary>
        /// Holds a finger on the joystick's half of the screen, pushed up (forward), for the seconds given.
        /// </summary>
        public static void Walk(float seconds)
        {
            Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(300f, 300f), phase = TouchPhase.Began });
            Run(0.1f);
            Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(300f, 400f), phase = TouchPhase.Moved });
            Run(seconds);
            Input.SetTouches();
            Run(0.1f);
        }

        /// <summary>
        /// Stands the player two units before the thing, facing it, and taps the use button; a
        /// finger drawn down the right half of the screen first tilts the view by the pixels given.
        /// </summary>
        public static void UseInFront(PlayerViewController player, Component thing, float lookDown = 0f)
        {
            var stand = thing.transform.position - player.CachedTransform.forward * 2f;
            player.CachedTransform.position = TestGame.Ground(stand.x, stand.z);
            var look = new Vector2(Screen.width * 0.75f, 400f);
            Input.SetTouches(new Touch { fingerId = 2, position = look, phase = TouchPhase.Began });
            Run(0.05f);
            Input.SetTouches(new Touch { fingerId = 2, position = look, deltaPosition = new Vector2(0f, -lookDown), phase = TouchPhase.Moved });
            EngineLoop.Step(1f / 30f);
            Input.SetTouches();
            player.InputController.InputPlayerBinder.UseButtonPressed(null, true);
            Run(0.1f);
            player.InputController.InputPlayerBinder.UseButtonPressed(null, false);
            Run(0.1f);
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
