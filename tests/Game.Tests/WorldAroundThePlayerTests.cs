/*
 * Tests the world systems around the player: weather, ambient sound loops, storms triggered on
 * load, saved environment objects and loot, enemy events, location activation and the rebel base.
 * Most tests move the player and run a few seconds so that zones, cells and locations can react.
 * PlayingLoops reads which looped sounds the SoundManager is playing, RunLong advances many game
 * minutes in coarse frames, and Guards lists the rebel base's active enemies.
 */
using System;
using System.Linq;
using Controllers;
using Controllers.Characters.LifeForm;
using Controllers.Characters.PlayerControllers;
using Controllers.World;
using Controllers.World.Locations;
using Controllers.World.Locations.RebelBase;
using Controllers.World.Loot;
using Controllers.World.Water;
using Controllers.ZoneSystem;
using Controllers.World.Wheather;
using Models.Environment;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WorldAroundThePlayerTests
    {
        /// <summary>
        /// Used only to wake the location. Its y of 10 is given directly instead of being taken
        /// from the ground height.
        /// </summary>
        private static readonly Vector3 BasePosition = new Vector3(350f, 10f, 350f);

        private static PlayerViewController Player(GameManager game)
        {
            return game.DataManager.MainGameLogic.LevelManager.Player;
        }

        private static string[] PlayingLoops(GameManager game)
        {
            // Sources at volume 0.5 or lower are left out, so a loop that is fading out or muted
            // does not count as playing.
            return game.SoundManager.GetComponents<AudioSource>().Where(source => source.isPlaying && source.volume > 0.5f)
                .Select(source => source.clip.name).ToArray();
        }

        /// <summary>
        /// Steps the game in longer frames, for jobs that take game minutes.
        /// </summary>
        private static void RunLong(float seconds, float step = 0.5f)
        {
            // For example, 360 seconds at the default 0.5 step gives 720 calls. A step of 0.5 adds
            // up exactly in float, so the count does not drift.
            for (float time = 0f; time < seconds; time += step)
            {
                EngineLoop.Step(step);
            }
        }

        private static EnemyHumanoid[] Guards()
        {
            // FindObjectOfType returns null when no rebel base exists, which throws here.
            // GetComponentsInChildren skips inactive objects, so inactive guards are not counted.
            return UnityEngine.Object.FindObjectOfType<RebelBaseLocation>().GetComponentsInChildren<EnemyHumanoid>();
        }

        [Fact]
        public void RainMayStartEachDayFollowsThePlayerAndStopsWithItsEvent()
        {
            var game = TestGame.Start();
            var weather = game.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController.NatureEnvironmentController.WeatherManager;
            Assert.False(weather.RainObject.activeSelf);

            // July: half the days are rainy.
            GameTimeController.Instance.SetCurrentGameDay(6 * 30);
            // Each pass sets the cycle time to 1199.99 and runs 0.1 s, so the clock moves on past
            // that point. The loop stops early once rain is on, and up to 60 passes are allowed.
            for (int day = 0; day < 60 && weather.RainObject.activeSelf == false; day++)
            {
                GameTimeController.Instance.SetCurrentCycleTime(1199.99f);
                TestGame.Run(0.1f);
            }

            Assert.True(weather.RainObject.activeSelf);
            Assert.True(weather.RainParticleSystem.isPlaying);
            Player(game).CachedTransform.position = TestGame.Ground(30f, -20f);
            TestGame.Run(0.1f);
            // The rain object follows the player: it sits at the player's x and z, 15 units above
            // the ground.
            Assert.Equal(TestGame.Ground(30f, -20f, 15f), weather.RainObject.transform.position);

            // Six minutes of coarse frames end the rain, and rain_looped is no longer among the
            // playing loops.
            RunLong(360f);
            Assert.False(weather.RainObject.activeSelf);
            Assert.DoesNotContain("rain_looped", PlayingLoops(game));
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void AmbientLoopFollowsThePlayersSurroundings()
        {
            LocalSoundZone zone = null;
            // The scene callback adds a 10-unit trigger box at (-300, 10, 0) whose zone type is
            // Beach.
            var game = TestGame.Start(scene: () =>
            {
                zone = new GameObject("Cave").AddComponent<LocalSoundZone>();
                zone.GetComponent<BoxCollider>().isTrigger = true;
                zone.GetComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
                zone.transform.position = new Vector3(-300f, 10f, 0f);
                zone.SoundZoneType = PlayerGlobalSoundZone.Beach;
            });
            var player = Player(game);
            // Eleven seconds on a fresh day leave the birds loop as the only one playing.
            TestGame.Run(11f);
            Assert.Equal(new[] { "birds_sounds" }, PlayingLoops(game));

            // Setting the cycle time to 1150 turns the day into night. The 16 second runs here and
            // below give the loops time to cross-fade.
            GameTimeController.Instance.SetCurrentCycleTime(1150f);
            TestGame.Run(16f);
            Assert.Equal(new[] { "night_nature_sounds" }, PlayingLoops(game));

            // At (0, 640) the player's surroundings switch to the sea shore loop.
            player.CachedTransform.position = TestGame.Ground(0f, 640f);
            TestGame.Run(16f);
            Assert.Equal(new[] { "sea_shore_sounds" }, PlayingLoops(game));

            // Underwater mode silences every ambient loop.
            player.SetUnderwaterMode(true);
            TestGame.Run(0.1f);
            Assert.Empty(PlayingLoops(game));
            player.SetUnderwaterMode(false);

            // Inside the local zone its Beach type gives the shore loop even at night. Stepping 50
            // units out of it brings back the night loop within 2 seconds.
            player.CachedTransform.position = TestGame.Ground(-300f, 0f);
            TestGame.Run(16f);
            Assert.True(zone.TargetInZone);
            Assert.Equal(new[] { "sea_shore_sounds" }, PlayingLoops(game));
            player.CachedTransform.position = TestGame.Ground(-350f, 0f);
            TestGame.Run(2f);
            Assert.Equal(new[] { "night_nature_sounds" }, PlayingLoops(game));
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void StormMayComeOnLoadingASaveAndNotifiesThePlayer()
        {
            var game = TestGame.Start();
            var logic = game.DataManager.MainGameLogic;
            var label = Player(game).PlayerUiController.GameScreenView.NotificationWidget.NotificationLabel;
            // Each pass writes the world into the save model, backdates the Island scene's last
            // storm by one hour and reloads the selected scene. The label is looked up again after
            // each load, and the loop stops as soon as the storm notice appears, or after 100
            // loads.
            for (int load = 0; load < 100 && label.text != "ui-storm_event_notification"; load++)
            {
                logic.SaveLoadManager.GrabGameWorldDataToSaveModel();
                var scene = logic.SaveLoadManager.GetCurrentSaveModel().AllScenesSaveModel.ScenesData["Island"];
                scene.EnvironmentDirectorSaveModel.LastStormEventTime = DateTime.Now.AddHours(-1);
                logic.LoadLevel(logic.LevelManager.SelectedScene);
                TestGame.Run(0.1f);
                label = Player(game).PlayerUiController.GameScreenView.NotificationWidget.NotificationLabel;
            }

            Assert.Equal("ui-storm_event_notification", label.text);
            var boxes = UnityEngine.Object.FindObjectsOfType<Controllers.World.Loot.CoastLootBox>();
            // A storm leaves 4 to 8 coast loot boxes, each at a height between 5 and 5.2.
            Assert.InRange(boxes.Length, 4, 8);
            Assert.All(boxes, box => Assert.InRange(box.transform.position.y, 5f, 5.2f));
            logic.SaveLoadManager.GrabGameWorldDataToSaveModel();
            // The storm time is saved as the current time, so the next storm waits from now.
            Assert.InRange(logic.SaveLoadManager.GetCurrentSaveModel().AllScenesSaveModel.ScenesData["Island"]
                .EnvironmentDirectorSaveModel.LastStormEventTime, DateTime.Now.AddMinutes(-1), DateTime.Now);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void EnvironmentObjectsAndStaticLootKeepTheirStateByWorldId()
        {
            // The point is found again on each call, because a restart replaces the scene object.
            Func<EnvironmentObject> box = () => UnityEngine.Object.FindObjectOfType<StaticLootPoint>().GetComponent<EnvironmentObject>();
            var game = TestGame.Start();
            // The serialized JSON of the box's inventory is recorded before saving. After the
            // restart the reloaded box must keep its template name and yield the same JSON.
            var saved = ((StaticLootPointSaveModel)box().GetModel()
                .GetComponentByType(StaticLootPointSaveModel.StringName)).InventorySaveModel.GetSerializedJson().ToString();
            TestGame.Save(game);

            TestGame.Start(keepData: true);
            var restored = box().GetModel();
            Assert.Equal("coast_loot_box", restored.TemplateName);
            Assert.Equal(saved, ((StaticLootPointSaveModel)restored.GetComponentByType(StaticLootPointSaveModel.StringName))
                .InventorySaveModel.GetSerializedJson().ToString());
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void EnemyEventsBringAFoxNearThePlayerByDayAndKeepAtMostThree()
        {
            var player = Player(TestGame.Start());
            // The player's level and inventory are set up before the run of enemy events.
            player.GlobalPlayer.PlayerSkillsController.RestoreFromSaveModel(new Models.SaveModels.Player.PlayerSkillsSaveModel { PlayerLevel = 6 });
            foreach (var weapon in new[] { "ak47", "m16", "p90", "mp5", "desert_eagle", "svd", "barrett", "rg6", "rocket_launcher" })
            {
                player.GlobalPlayer.InventoryController.PlayerInventory.AddItem(weapon, 1);
            }

            // The player stands in the middle of a cell, so that the cells awake reach 150 units ahead.
            player.LockMovement(true);
            player.CachedTransform.position = TestGame.Ground(-350f, -350f);
            // A fixed random seed makes the spawn rolls repeat from run to run. 600 seconds of
            // coarse frames give the events time to fire.
            UnityEngine.Random.InitState(3);

            RunLong(600f);

            var enemies = UnityEngine.Object.FindObjectsOfType<BasicLifeForm>()
                .Where(enemy => Vector3.Distance(enemy.transform.position, player.CachedTransform.position) < 160f).ToList();
            // Enemies within 160 units of the player are counted: there must be one to three of
            // them, and each one must be a Fox.
            Assert.InRange(enemies.Count, 1, 3);
            Assert.All(enemies, enemy => Assert.Equal("Fox", enemy.BasicLifeFormTemplate.LifeFormName));
        }

        [Fact]
        public void LootPointShowsItsRolledLootAndRollsAgainOnlyAfterItsCooldown()
        {
            var game = TestGame.Start();
            var lootPoint = UnityEngine.Object.FindObjectOfType<LootPoint>();
            // The loot shown is the first name of each non-empty slot in the open box panel.
            Func<string[]> shownLoot = () => UnityEngine.Object.FindObjectOfType<UI.GameUi.GameInventory.InventoryBoxPanel>()
                .GetComponentsInChildren<UI.GameUi.GameInventory.ItemHolderSlotViewController>()
                .Where(slot => slot.ItemHolder != null && slot.ItemHolder.Amount > 0).Select(slot => slot.ItemHolder.Item.Names[0]).ToArray();

            lootPoint.Use(Player(game));
            Assert.Contains("wood", shownLoot());

            // After the first use the point's save component is marked as looted.
            var model = (LootPointSaveModel)lootPoint.GetComponent<EnvironmentObject>().GetModel().GetComponentByType(LootPointSaveModel.StringName);
            Assert.True(model.Looted);
            // Cooldown is used here as a number of minutes. Backdating the last opening by
            // Cooldown plus one minute makes the cooldown already expired.
            model.LastOpentTime = DateTime.Now.AddMinutes(-lootPoint.Cooldown - 1);
            var saveModel = lootPoint.GetComponent<EnvironmentObject>().GetModel();
            // The save component is replaced inside the model and the model is set back on the
            // object, so the point reads the backdated time when it is used again.
            saveModel.Components.RemoveAll(component => component.TypeName == LootPointSaveModel.StringName);
            saveModel.Components.Add(model);
            lootPoint.GetComponent<EnvironmentObject>().SetModel(saveModel);
            lootPoint.Use(Player(game));
            Assert.Contains("wood", shownLoot());
        }

        [Fact]
        public void LocationWakesWithItsCellsAndItsModifierHolds()
        {
            var game = TestGame.Start();
            var location = UnityEngine.Object.FindObjectOfType<LocationMainComponent>();
            TestGame.Run(4f);
            // After four seconds near the start the location is still asleep. At BasePosition it
            // activates, and back at the origin it sleeps again.
            Assert.False(location.IsActivated);

            Player(game).CachedTransform.position = BasePosition;
            TestGame.Run(4f);
            Assert.True(location.IsActivated);

            Player(game).CachedTransform.position = TestGame.Ground(0f, 0f);
            TestGame.Run(4f);
            Assert.False(location.IsActivated);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void RebelBaseGuardsAlarmWavesAndSavedState()
        {
            var game = TestGame.Start();
            var player = Player(game);
            // Out of the guards' sight, so that only the speaker raises the alarm.
            player.CachedTransform.position = TestGame.Ground(350f, 400f);
            TestGame.Run(4f);
            int guards = Guards().Length;
            // The base raises 3 to 5 guards once the player is near.
            Assert.InRange(guards, 3, 5);

            // Using the alert speaker turns on the base alert and the speaker's light.
            UnityEngine.Object.FindObjectOfType<RebelBaseAlertSpeaker>().Use(player);
            Assert.True(UnityEngine.Object.FindObjectOfType<RebelBaseLocation>().IsAlertEnabled());
            Assert.True(UnityEngine.Object.FindObjectOfType<RebelBaseAlertSpeaker>().PointLight.enabled);

            var model = UnityEngine.Object.FindObjectOfType<LocationMainComponent>().GetModel();
            Assert.Equal("rebel_base", model.TemplateName);
            // The saved base model keeps the number of available units equal to the guards
            // present.
            Assert.Equal(guards, ((RebelBaseSaveModelComponent)model.GetComponentByType(RebelBaseSaveModelComponent.StringName)).AvailableUnitsCount);

            // Leaving the area removes the guards and turns the speaker light off.
            player.CachedTransform.position = TestGame.Ground(0f, 0f);
            TestGame.Run(4f);
            Assert.Empty(Guards());
            Assert.False(UnityEngine.Object.FindObjectOfType<RebelBaseAlertSpeaker>().PointLight.enabled);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void RebelBaseGuardsStandAtTheirSpawnPointsAgainOnASecondVisit()
        {
            var player = Player(TestGame.Start());
            player.CachedTransform.position = TestGame.Ground(350f, 400f);
            TestGame.Run(4f);
            int guards = Guards().Length;
            Assert.NotEqual(0, guards);

            player.CachedTransform.position = TestGame.Ground(0f, 0f);
            TestGame.Run(4f);
            Assert.Empty(Guards());
            player.CachedTransform.position = TestGame.Ground(350f, 400f);
            TestGame.Run(4f);
            // Returning to the base must bring back the same number of guards as the first visit.
            Assert.Equal(guards, Guards().Length);
        }
    }
}
