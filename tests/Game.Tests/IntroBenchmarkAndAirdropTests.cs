/*
 * Tests that drive whole scenes frame by frame through EngineLoop and TestGame. They cover the
 * Intro's scripted camera events in order, skipping those events, the Benchmark's idle and
 * fly-through stages, and an airdrop on a new day. Load resets the engine loop and the error list,
 * points GAME_DATA_DIR at a new temporary folder, loads the scene and steps one frame before the
 * test looks at it. Log messages arrive through Application.logMessageReceived into _logs while
 * the test instance lives. Every test except the Intro skip test checks its log or the error list,
 * and all four end with TestGame.Errors empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Controllers.ScriptedScenesControllers;
using Controllers.ScriptedScenesControllers.IntroSceneEvents;
using Controllers.World;
using Controllers.World.Airplanes;
using Models;
using Models.MovementObjects;
using UI;
using UI.GameUi.GameInventory;
using UI.UiHelpScripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class IntroBenchmarkAndAirdropTests : IDisposable
    {
        /// <summary>
        /// Holds the condition text of each log message received while this instance is subscribed,
        /// for substring and exact-match checks.
        /// </summary>
        private readonly List<string> _logs = new List<string>();

        public IntroBenchmarkAndAirdropTests()
        {
            // xUnit builds a new instance for each test, so each test starts with an empty log.
            Application.logMessageReceived += KeepLog;
        }

        public void Dispose()
        {
            // Unsubscribing keeps a finished instance from collecting messages logged by later
            // tests.
            Application.logMessageReceived -= KeepLog;
        }

        private void KeepLog(string condition, string stackTrace, LogType type)
        {
            // Only the message text is kept; the stack trace and log type are dropped, so checks
            // match on text alone.
            _logs.Add(condition);
        }

        /// <summary>
        /// Loads the scene as the host does, on a fresh world with its own data folder.
        /// </summary>
        private static void Load(string scene)
        {
            // Reset before loading so frames, objects and errors from an earlier test cannot leak
            // into this one.
            EngineLoop.Reset();
            TestGame.Errors.Clear();
            // A GUID in "N" format gives a folder name unique to this load. It is set before the
            // scene loads so the scene's code finds the new folder.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
            SceneManager.LoadScene(scene);
            // One 1/30 s frame lets the loaded scene start up before the test looks for its
            // objects.
            EngineLoop.Step(1f / 30f);
        }

        private static T Event<T>() where T : ScriptedSceneEvent
        {
            // Returns the first active object of type T; the tests rely on each event type being
            // present once in the scene.
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        private static bool CameraOn(Component sceneEvent)
        {
            // Takes the first Camera on the event or its children; with none, this throws
            // NullReferenceException.
            return sceneEvent.GetComponentInChildren<Camera>().enabled;
        }

        private static GameObject SkipButton()
        {
            return UnityEngine.Object.FindObjectOfType<ScriptedEventSkipWidget>().SkipButton;
        }

        private static PlayerViewController Player()
        {
            // Throws if no GameManager exists, which is the case between the Intro's end text and
            // the game level coming up.
            return UnityEngine.Object.FindObjectOfType<GameManager>().DataManager.MainGameLogic.LevelManager.Player;
        }

        [Fact]
        public void IntroPlaysItsEventsToTheEndThenTheGameLevelComesUp()
        {
            Load("Intro");
            var terminal = Event<PlayerCameraInsideTerminalEvent>();
            Assert.True(terminal.GetComponent<Animation>().IsPlaying("AirportIntroInsidePlayerCameraAnimation"));
            Assert.True(CameraOn(terminal));
            // At 3.1 s in, the skip button has appeared.
            TestGame.Run(3.1f);
            Assert.True(SkipButton().activeSelf);

            // 30.1 s in total: the terminal camera has handed over to the outside-terminal camera.
            TestGame.Run(27f);
            Assert.False(CameraOn(terminal));
            Assert.True(CameraOn(Event<PlayerCameraOutsideTerminalEvent>()));
            TestGame.Run(11f);
            var aircraft = Event<PlayerCameraInsideAircraftEvent>();
            Assert.True(CameraOn(aircraft));
            Assert.True(aircraft.GetComponent<Animation>().IsPlaying("AirportIntroPlayerCameraInsideAircraftAnimation"));
            var plane = Event<StartTakeoffPlayerPlaneEvent>().GetComponent<JetAirplaneController>();
            Assert.True(plane.LightController.Lights[0].enabled);

            // 105.1 s in total: the engines have reached full power, and the daytime cabin event
            // is the controller's current main event.
            TestGame.Run(64f);
            Assert.True(plane.EnginesController.Power > 0.99f);
            var day = Event<PlayerCameraInsideAircraftDayEvent>();
            Assert.Same(day, UnityEngine.Object.FindObjectOfType<ScriptedEventsController>().CurrentMainEvent);
            Assert.True(day.DayLight.enabled);
            // 117.1 s in total: the end text is on screen, and the game's manager does not exist
            // yet.
            TestGame.Run(12f);
            Assert.Equal("OCEAN IS HOME", UnityEngine.Object.FindObjectOfType<FullScreenTextController>().TextLabel.text);
            Assert.Null(UnityEngine.Object.FindObjectOfType<GameManager>());

            // 122.1 s in total: the scripted scene is gone and the game level is the Island.
            TestGame.Run(5f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<ScriptedEventsController>());
            Assert.Equal("Island", UnityEngine.Object.FindObjectOfType<GameManager>().DataManager.MainGameLogic.LevelManager.SelectedScene.SceneName);
            Assert.NotNull(Player());
            // No log message starting with this text shows that every event the controller asked
            // for was found.
            Assert.DoesNotContain(_logs, log => log.StartsWith("No scripted scene event"));
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void TheSkipButtonEndsEachEventAndTheLastSkipStillReachesTheGame()
        {
            Load("Intro");
            TestGame.Run(3.1f);
            // Notify sends the OnClick message straight to the button, as a tap through the UI
            // camera would.
            UICamera.Notify(SkipButton(), "OnClick", null);
            Assert.False(CameraOn(Event<PlayerCameraInsideTerminalEvent>()));
            Assert.True(CameraOn(Event<PlayerCameraOutsideTerminalEvent>()));
            UICamera.Notify(SkipButton(), "OnClick", null);
            Assert.False(CameraOn(Event<PlayerCameraOutsideTerminalEvent>()));
            Assert.True(CameraOn(Event<PlayerCameraInsideAircraftEvent>()));
            // Each new event hides the skip button again, so every further skip waits another 3.1
            // s.
            Assert.False(SkipButton().activeSelf);

            TestGame.Run(3.1f);
            UICamera.Notify(SkipButton(), "OnClick", null);
            Assert.True(CameraOn(Event<PlayerCameraInsideAircraftDayEvent>()));
            TestGame.Run(3.1f);
            UICamera.Notify(SkipButton(), "OnClick", null);
            // A short run after the final skip lets the game level come up.
            TestGame.Run(0.1f);
            Assert.NotNull(Player());
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void BenchmarkMeasuresTheIdleStageAndTheFlyThroughItsRouteThenShowsTheFigures()
        {
            Load("Benchmark");
            var panelsRoot = GameObject.Find("PrePlacedPanelsRoot");
            var panel = UnityEngine.Object.FindObjectOfType<BenchmarkPanel>();
            // The dynamic stage's figures stay hidden, at alpha 0, until that stage has finished.
            Assert.Equal(0f, panel.DynamicStageWidget.alpha);
            TestGame.Run(3f);
            // Ten frames of 1/20 s among the other frames make 20 the idle stage's minimum FPS, as
            // asserted below.
            for (int frame = 0; frame < 10; frame++) EngineLoop.Step(1f / 20f);
            TestGame.Run(2.5f);
            // The pre-placed panels are hidden once the fly-through has begun.
            Assert.False(panelsRoot.activeSelf);
            var points = GameObject.FindGameObjectWithTag("BenchmarkWaypoint").GetComponent<WayPointController>().WayPoints;
            var arrivals = new List<WayPoint>();
            Player().GetComponent<MovingObject>().OnArriveWayPoint += point => arrivals.Add(point);
            // Frames of 1 s for the first 100 s, then 0.5 s frames until 301 s (402 of them). The
            // 1 s frames give the minimum of 1 FPS, and the mix keeps the average between 2 and 4.
            for (float time = 0f; time < 301f; time += time < 100f ? 1f : 0.5f) EngineLoop.Step(time < 100f ? 1f : 0.5f);

            Assert.Contains("[BENCHMARK::FinishStage]", _logs);
            Assert.Equal("Min FPS: 20", panel.IdleMinFps.text);
            Assert.Equal("Max FPS: 30", panel.IdleMaxFps.text);
            Assert.Equal("Average FPS: 29", panel.IdleAverageFps.text);
            Assert.Equal(1f, panel.DynamicStageWidget.alpha);
            Assert.Equal("Min FPS: 1", panel.DynamicMinFps.text);
            Assert.Equal("Max FPS: 30", panel.DynamicMaxFps.text);
            var benchmark = UnityEngine.Object.FindObjectOfType<BenchmarkManager>();
            Assert.Equal("Average FPS: " + benchmark.DynamicStageProperties.AverageFps, panel.DynamicAverageFps.text);
            Assert.InRange(benchmark.DynamicStageProperties.AverageFps, 2, 4);
            // The player's arrivals follow the route's points in the order 1, 2, 3, 0, twice over.
            Assert.Equal(new[] { 1, 2, 3, 0, 1, 2, 3, 0 }.Select(index => points[index]), arrivals.Take(8));
            Assert.Empty(TestGame.Errors);

            // The benchmark's level is not the player's game: closing it saves no player, and the
            // game's map has no place for it.
            EngineLoop.Quit();
            // Restarts the game on the same data folder, so anything the benchmark saved would be
            // read back.
            var logic = TestGame.Start(keepData: true).DataManager.MainGameLogic;
            Assert.True(logic.SaveLoadManager.GetCurrentSaveModel().IsEmpty);
            // Opens the global map; the 0.1 s run lets it build its place views.
            Player().InputController.InputPlayerBinder.MapButtonClicked(null);
            TestGame.Run(0.1f);
            // Sorting the scene names keeps the check independent of the order of the views.
            Assert.Equal(new[] { "Island", "Islet" }, logic.GlobalWorldController.GlobalMapView.GetCurrentMapPlaceViews()
                .Select(view => view.GetDataModel().PlaceData.SceneName).OrderBy(name => name));
        }

        [Fact]
        public void OnANewDayAnAirdropBoxFallsNearThePlayerLandsAndOpensWithTheUseButton()
        {
            var game = TestGame.Start();
            var player = Player();
            // Locking movement keeps the player still while the drop's position is measured
            // against the player.
            player.LockMovement(true);
            // Half a second before the cycle's end, so the one-second run below crosses into a new
            // day.
            GameTimeController.Instance.SetCurrentCycleTime(GameTimeController.Instance.GetFullCycleTime() - 0.5f);
            TestGame.Run(1f);
            var box = UnityEngine.Object.FindObjectOfType<AirdropBoxController>();
            Assert.True(box.ParachuteObj.activeSelf);
            var start = box.transform.position;
            // The box starts 45 to 50 units above the player and 10 to 20 units away across the
            // ground.
            Assert.InRange(start.y - player.CachedTransform.position.y, 45f, 50f);
            Assert.InRange(Vector2.Distance(new Vector2(start.x, start.z), new Vector2(player.CachedTransform.position.x, player.CachedTransform.position.z)), 10f, 20f);

            TestGame.Run(15f);
            Assert.False(box.ParachuteObj.activeSelf);
            TestGame.Run(2f);
            // Landed: the box's height matches the ground height under it to two decimal places.
            Assert.Equal(TestGame.Ground(box.transform.position.x, box.transform.position.z).y, box.transform.position.y, 2);

            // The player stands two units before the box, looks at it and taps the use button.
            var boxCentre = box.transform.position + new Vector3(0f, 0.5f, 0f);
            // Puts the player 2 units back along z from the box. With zero yaw, the player faces
            // +z toward the box.
            player.CachedTransform.position = box.transform.position - new Vector3(0f, 0f, 2f);
            // Runs from an eye 1.6 units above the player's feet to the box centre, 0.5 above its
            // base.
            var view = boxCentre - (player.CachedTransform.position + new Vector3(0f, 1.6f, 0f));
            player.CachedTransform.eulerAngles = Vector3.zero;
            // Pitch is the negated elevation angle, because a positive x rotation tilts the view
            // down. On level ground, view = (0, -1.1, 2), |view| ≈ 2.28, and asin(-0.482) ≈
            // -28.8°, giving a downward tilt of 28.8°.
            player.PlayerMovementController.CameraPivot.localRotation = Quaternion.Euler(-Mathf.Asin(view.y / view.magnitude) * Mathf.Rad2Deg, 0f, 0f);
            player.InputController.InputPlayerBinder.UseButtonPressed(null, true);
            TestGame.Run(0.1f);
            player.InputController.InputPlayerBinder.UseButtonPressed(null, false);
            TestGame.Run(0.1f);
            // Reads the first name of each item that the opened box panel shows with an amount
            // above zero.
            var loot = UnityEngine.Object.FindObjectOfType<InventoryBoxPanel>().GetComponentsInChildren<ItemHolderSlotViewController>()
                .Where(slot => slot.ItemHolder != null && slot.ItemHolder.Amount > 0).Select(slot => slot.ItemHolder.Item.Names[0]).ToArray();
            Assert.Contains("water_bottle", loot);
            Assert.Contains("gasoline_cell", loot);

            // The day's airdrop has come: a restart on the same day brings none.
            TestGame.Save(game);
            TestGame.Start(keepData: true);
            TestGame.Run(1f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<AirdropBoxController>());
            Assert.Empty(TestGame.Errors);
        }
    }
}
