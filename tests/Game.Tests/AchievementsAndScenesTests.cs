using System.Collections.Generic;
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Controllers.ScriptedScenesControllers;
using Controllers.ScriptedScenesControllers.CameraControllers;
using Controllers.ScriptedScenesControllers.IntroSceneEvents;
using Controllers.World.Airplanes;
using Controllers.World.Base;
using Controllers.World.Spawn;
using Models;
using Models.FactoryManager;
using Models.MovementObjects;
using Tools.WorkWithFiles;
using UI;
using UI.UiHelpScripts;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AchievementsAndScenesTests
    {
        private static PlayerViewController Player(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.Player;
        }

        private static JSONObject SavedWoodAchievement()
        {
            string saved = PlayerPrefs.GetString("LOCAL_SAVE_ACHIEVEMENTS");
            Assert.DoesNotContain("current_value", saved);
            return new JSONObject(AES.Decrypt(saved, "<ACHIEVEMENTS_ENCRYPTION_KEY>"))["wood_mining"];
        }

        private static void MineWood(PlayerViewController player, int hits)
        {
            var tree = Object.FindObjectsOfType<ResourceProducer>().First(producer => producer.ProducerType == ResourceProducerType.Tree && producer.IsAlive());
            for (int hit = 0; hit < hits; hit++)
            {
                tree.Hit(HitMessage.Create(player.ThisTarget, ItemBasePool.GetItem("stone_axe")));
            }
        }

        [Fact]
        public void MinedWoodCountsTowardItsAchievementAcrossARestartAndNothingIsSent()
        {
            int refused = 0;
            Application.LogCallback countRefused = (condition, stackTrace, type) =>
            {
                if (condition.StartsWith("SetStepsAtLeast can only be called after authentication")) refused++;
            };
            Application.logMessageReceived += countRefused;
            var player = Player(TestGame.Start());
            TestGame.Run(1f);
            MineWood(player, 6);
            Assert.Equal(6, SavedWoodAchievement().GetIntField("current_value"));

            player = Player(TestGame.Start(true));
            TestGame.Run(1f);
            MineWood(player, 4);
            Assert.Equal(10, SavedWoodAchievement().GetIntField("current_value"));
            Assert.True(SavedWoodAchievement().GetBoolField("is_unlocked"));
            Assert.False(Social.localUser.authenticated);
            Application.logMessageReceived -= countRefused;
            Assert.True(refused >= 10);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void BenchmarkMeasuresTheIdleStageAndTheFlyThroughAlongTheWayPoints()
        {
            var player = Player(TestGame.Start());
            TestGame.Run(0.5f);
            new GameObject("PrePlacedPanelsRoot");
            var route = new GameObject("Route") { tag = "BenchmarkWaypoint" }.AddComponent<WayPointController>();
            var points = new[] { new Vector3(0f, 2f, 0f), new Vector3(20f, 2f, 0f), new Vector3(20f, 2f, 20f) }.Select(position =>
            {
                var point = new GameObject("Point").AddComponent<WayPoint>();
                point.transform.SetParent(route.transform, false);
                point.transform.position = position;
                return point;
            }).ToArray();
            for (int index = 0; index < points.Length; index++) points[index].NextPoint = points[(index + 1) % points.Length];
            var benchmark = new GameObject("Benchmark").AddComponent<BenchmarkManager>();
            benchmark.StartCoroutine(benchmark.StartBenchmark());

            TestGame.Run(3f);
            for (int frame = 0; frame < 10; frame++) EngineLoop.Step(1f / 20f);
            TestGame.Run(2.5f);
            var arrivals = new List<WayPoint>();
            player.GetComponent<MovingObject>().OnArriveWayPoint += point => arrivals.Add(point);
            for (float time = 0f; time < 301f; time += time < 100f ? 1f : 0.5f) EngineLoop.Step(time < 100f ? 1f : 0.5f);

            var panel = Object.FindObjectOfType<BenchmarkPanel>();
            Assert.Equal("Min FPS: 20", panel.IdleMinFps.text);
            Assert.Equal("Max FPS: 30", panel.IdleMaxFps.text);
            Assert.Equal("Average FPS: 29", panel.IdleAverageFps.text);
            Assert.Equal(1f, panel.DynamicStageWidget.alpha);
            Assert.Equal("Min FPS: 1", panel.DynamicMinFps.text);
            Assert.Equal("Max FPS: 30", panel.DynamicMaxFps.text);
            Assert.Equal("Average FPS: " + benchmark.DynamicStageProperties.AverageFps, panel.DynamicAverageFps.text);
            Assert.InRange(benchmark.DynamicStageProperties.AverageFps, 2, 4);
            Assert.Equal(new[] { 1, 2, 0, 1, 2, 0 }.Select(index => points[index]), arrivals.Take(6));
            Assert.Empty(TestGame.Errors);
        }

        private static T SceneObject<T>(string name, System.Action<T> setUp) where T : Component
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            var component = gameObject.AddComponent<T>();
            setUp(component);
            gameObject.SetActive(true);
            return component;
        }

        private static T IntroEvent<T>(string id) where T : ScriptedSceneEvent
        {
            return SceneObject<T>(id, sceneEvent =>
            {
                sceneEvent.EventId = id;
                sceneEvent.gameObject.AddComponent<Animation>();
                var camera = new GameObject("Camera");
                camera.SetActive(false);
                camera.transform.SetParent(sceneEvent.transform, false);
                var fade = new GameObject("Fade");
                fade.AddComponent<MeshRenderer>().material = new Material();
                var scriptedCamera = camera.AddComponent<ScriptedCameraController>();
                scriptedCamera.CameraObject = camera.AddComponent<Camera>();
                scriptedCamera.CameraAudioListener = camera.AddComponent<AudioListener>();
                scriptedCamera.CameraFadeObject = fade;
                camera.SetActive(true);
            });
        }

        private class NextEvent : ScriptedSceneEvent
        {
            public int Starts;
            public override void StartEvent() { Starts++; }
        }

        private static Camera CameraOf(Component sceneEvent)
        {
            return sceneEvent.GetComponentInChildren<Camera>();
        }

        [Fact]
        public void IntroEventsPlayTheirAnimationsStartTheNextAndTheSkipButtonEndsThem()
        {
            EngineLoop.Reset();
            var skipButton = new GameObject("SkipButton");
            var controller = SceneObject<ScriptedEventsController>("Intro", intro =>
            {
                intro.SkipWidget = intro.gameObject.AddComponent<ScriptedEventSkipWidget>();
                intro.SkipWidget.SkipButton = skipButton;
            });
            var fullScreenText = SceneObject<FullScreenTextController>("Text", text => text.TextLabel = text.gameObject.AddComponent<UILabel>());
            var terminal = IntroEvent<PlayerCameraInsideTerminalEvent>("PlayerCameraInsideTerminalEvent");
            var outside = SceneObject<NextEvent>("Outside", next => next.EventId = "PlayerCameraOutsideTerminalEvent");
            var aircraft = IntroEvent<PlayerCameraInsideAircraftEvent>("PlayerCameraInsideAircraftEvent");
            var day = IntroEvent<PlayerCameraInsideAircraftDayEvent>("PlayerCameraInsideAircraftDayEvent");
            day.DayLight = day.gameObject.AddComponent<Light>();
            day.DayLight.enabled = false;
            day.BrokenEnginesAudio = day.gameObject.AddComponent<AudioSource>();
            var plane = SceneObject<BackgroundJetPlaneTakeoffSceneEvent>("Plane", takeoff =>
            {
                takeoff.EventId = "StartTakeoffPlayerPlaneEvent";
                takeoff.gameObject.AddComponent<Animation>();
                var jet = takeoff.gameObject.AddComponent<JetAirplaneController>();
                jet.ChassisAnimator = takeoff.gameObject.AddComponent<Animator>();
                jet.LightController = takeoff.gameObject.AddComponent<AirplaneLightController>();
                jet.LightController.Lights = new[] { takeoff.gameObject.AddComponent<Light>() };
                jet.LightController.Lights[0].enabled = false;
                jet.EnginesController = takeoff.gameObject.AddComponent<AirplaneEnginesController>();
                jet.EnginesController.EnginesAudio = takeoff.gameObject.AddComponent<AudioSource>();
            });

            controller.StartEventById("PlayerCameraInsideTerminalEvent");
            Assert.True(terminal.GetComponent<Animation>().IsPlaying("AirportIntroInsidePlayerCameraAnimation"));
            Assert.True(CameraOf(terminal).enabled);
            TestGame.Run(3.1f);
            Assert.True(skipButton.activeSelf);
            TestGame.Run(27f);
            Assert.False(CameraOf(terminal).enabled);
            Assert.False(skipButton.activeSelf);
            Assert.Equal(1, outside.Starts);

            controller.StartEventById("PlayerCameraInsideAircraftEvent");
            Assert.True(aircraft.GetComponent<Animation>().IsPlaying("AirportIntroPlayerCameraInsideAircraftAnimation"));
            Assert.True(plane.GetComponent<Animation>().IsPlaying("TestTakeOff"));
            TestGame.Run(3.1f);
            Assert.True(plane.GetComponent<JetAirplaneController>().LightController.Lights[0].enabled);
            UICamera.Notify(skipButton, "OnClick", null);
            Assert.False(CameraOf(aircraft).enabled);
            Assert.Same(day, controller.CurrentMainEvent);
            Assert.True(day.DayLight.enabled);
            Assert.True(day.GetComponent<Animation>().IsPlaying("AirportIntroDayFlightPlayerCameraInsideAircraftAnimation"));

            int finished = 0;
            day.OnEventFinished += () => finished++;
            TestGame.Run(17.5f);
            Assert.Equal(1, finished);
            Assert.Equal("OCEAN IS HOME", fullScreenText.TextLabel.text);
            Assert.False(skipButton.activeSelf);
            Assert.True(plane.GetComponent<JetAirplaneController>().EnginesController.Power > 0.7f);
        }

        [Fact]
        public void AirdropBoxSinksSlowlyUntilItTouchesSomethingThenFalls()
        {
            EngineLoop.Reset();
            new GameObject("Ground", typeof(Terrain), typeof(TerrainCollider));
            var box = new GameObject("AirdropBox").AddComponent<AirdropBoxController>();
            box.gameObject.AddComponent<BoxCollider>();
            box.RigBody = box.gameObject.AddComponent<Rigidbody>();
            box.ParachuteObj = new GameObject("Parachute");
            box.ParachuteObj.transform.SetParent(box.transform, false);
            box.transform.position = new Vector3(0f, 30f, 0f);
            var branch = new GameObject("Branch").AddComponent<BoxCollider>();
            branch.size = new Vector3(4f, 0.2f, 4f);
            branch.transform.position = new Vector3(0f, 20f, 0f);

            TestGame.Run(1f);
            Assert.InRange(box.transform.position.y, 25.8f, 26.2f);
            Assert.True(box.ParachuteObj.activeSelf);
            TestGame.Run(1.5f);
            Assert.False(box.ParachuteObj.activeSelf);
            Assert.True(box.RigBody.useGravity);
            TestGame.Run(2.2f);
            Assert.Equal(0.5f, box.transform.position.y, 3);
        }

        [Fact]
        public void LootRocketFacesItsTargetAndReachesItInFourSeconds()
        {
            EngineLoop.Reset();
            var rocket = new GameObject("LootRocket").AddComponent<LootRocketController>();
            rocket.RocketSmokeParticlEmitter = rocket.gameObject.AddComponent<ParticleEmitter>();
            var target = new Vector3(30f, 40f, 0f);

            rocket.MoveTo(target);
            Assert.True(Vector3.Distance(target.normalized, rocket.transform.forward) < 0.001f);
            TestGame.Run(3.8f);
            Assert.True(Vector3.Distance(target, rocket.transform.position) > 1f);
            TestGame.Run(0.3f);
            Assert.Equal(target, rocket.transform.position);
        }
    }
}
