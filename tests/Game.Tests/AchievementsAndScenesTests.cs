/*
 * Integration tests for three features. The first checks wood-mining achievement progress: it
 * mines a tree, reads the encrypted achievement save from PlayerPrefs, restarts with the saved
 * data kept, and mines again. It also checks that no progress leaves the device while the user is
 * unauthenticated. The other two tests start from EngineLoop.Reset instead of a full game: one
 * checks an airdrop box's parachute descent and landing, and the other checks a loot rocket's
 * flight and smoke timing. All game time passes through TestGame.Run, so each assertion applies to
 * a known elapsed time.
 */
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.World.Base;
using Controllers.World.Spawn;
using Models;
using Models.FactoryManager;
using Tools.WorkWithFiles;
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
            // The stored string must not contain the plain field name, which shows the save is
            // encrypted. The helper then decrypts it with the fixed key and returns the
            // wood_mining entry.
            string saved = PlayerPrefs.GetString("LOCAL_SAVE_ACHIEVEMENTS");
            Assert.DoesNotContain("current_value", saved);
            return new JSONObject(AES.Decrypt(saved, "<ACHIEVEMENTS_ENCRYPTION_KEY>"))["wood_mining"];
        }

        private static void MineWood(PlayerViewController player, int hits)
        {
            // First throws if no living tree exists. Every hit goes to this one tree, each as a
            // HitMessage from the player carrying a stone_axe.
            var tree = Object.FindObjectsOfType<ResourceProducer>().First(producer => producer.ProducerType == ResourceProducerType.Tree && producer.IsAlive());
            for (int hit = 0; hit < hits; hit++)
            {
                tree.Hit(HitMessage.Create(player.ThisTarget, ItemBasePool.GetItem("stone_axe")));
            }
        }

        [Fact]
        public void MinedWoodCountsTowardItsAchievementAcrossARestartAndNothingIsSent()
        {
            // The log hook is attached before the game starts, so refusals logged at any point in
            // either session are counted.
            int refused = 0;
            Application.LogCallback countRefused = (condition, stackTrace, type) =>
            {
                if (condition.StartsWith("SetStepsAtLeast can only be called after authentication")) refused++;
            };
            Application.logMessageReceived += countRefused;
            var player = Player(TestGame.Start());
            TestGame.Run(1f);
            MineWood(player, 6);
            // Six hits give a current_value of 6, which means each hit adds one.
            Assert.Equal(6, SavedWoodAchievement().GetIntField("current_value"));

            // The true argument keeps the saved data, so the second session continues from 6 and
            // does not start from zero.
            player = Player(TestGame.Start(true));
            TestGame.Run(1f);
            MineWood(player, 4);
            // 6 + 4 hits reach 10, and at that value the achievement is expected to be unlocked.
            Assert.Equal(10, SavedWoodAchievement().GetIntField("current_value"));
            Assert.True(SavedWoodAchievement().GetBoolField("is_unlocked"));
            Assert.False(Social.localUser.authenticated);
            Application.logMessageReceived -= countRefused;
            // Ten hits in total while unauthenticated should produce at least ten refused step
            // reports, which shows progress was only stored locally.
            Assert.True(refused >= 10);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void AirdropBoxSinksSlowlyUntilItTouchesSomethingThenRestsOnIt()
        {
            EngineLoop.Reset();
            // A terrain with its collider gives the box ground to fall onto in case it misses the
            // branch.
            new GameObject("Ground", typeof(Terrain), typeof(TerrainCollider));
            var box = AssetResourcesManager.InstantiateFromReference("airdrop_box").GetComponent<AirdropBoxController>();
            box.transform.position = new Vector3(0f, 30f, 0f);
            var branch = new GameObject("Branch").AddComponent<BoxCollider>();
            // The branch is 0.2 thick at height 20, so its top surface is at 20.1, and that is
            // where the box must come to rest.
            branch.size = new Vector3(4f, 0.2f, 4f);
            branch.transform.position = new Vector3(0f, 20f, 0f);

            TestGame.Run(1f);
            // Starting at 30, the box is near 26 after one second, so it sinks at about 4 units
            // per second under the parachute.
            Assert.InRange(box.transform.position.y, 25.8f, 26.2f);
            Assert.True(box.ParachuteObj.activeSelf);
            // At 2.5 s the box has sunk about 10 units to the branch top. By then the parachute
            // must be gone and the rigidbody left to gravity.
            TestGame.Run(1.5f);
            Assert.False(box.ParachuteObj.activeSelf);
            Assert.True(box.RigBody.useGravity);
            TestGame.Run(2.2f);
            // After 4.7 s in total the box rests on the branch top at 20 + 0.2 / 2 = 20.1, to
            // three decimals.
            Assert.Equal(20.1f, box.transform.position.y, 3);
        }

        [Fact]
        public void LootRocketFacesItsTargetAndReachesItInFourSecondsSmokingTillEightSecondsAfter()
        {
            EngineLoop.Reset();
            var rocket = new GameObject("LootRocket").AddComponent<LootRocketController>();
            rocket.RocketSmokeParticlEmitter = rocket.gameObject.AddComponent<ParticleEmitter>();
            // Emission starts off, so the assertion after MoveTo shows that MoveTo switches the
            // smoke on.
            rocket.RocketSmokeParticlEmitter.emit = false;
            var target = new Vector3(30f, 40f, 0f);

            rocket.MoveTo(target);
            // The rocket starts at the origin, so facing the target means forward equals
            // target.normalized, which is (0.6, 0.8, 0) for a distance of 50.
            Assert.True(Vector3.Distance(target.normalized, rocket.transform.forward) < 0.001f);
            Assert.True(rocket.RocketSmokeParticlEmitter.emit);
            TestGame.Run(3.8f);
            Assert.True(Vector3.Distance(target, rocket.transform.position) > 1f);
            TestGame.Run(0.3f);
            // At 3.8 s the rocket is still more than a unit short; at 4.1 s it must sit exactly on
            // the target.
            Assert.Equal(target, rocket.transform.position);
            TestGame.Run(7.8f);
            Assert.True(rocket.RocketSmokeParticlEmitter.emit);
            TestGame.Run(0.3f);
            // The smoke is still on at 11.9 s and off by 12.2 s, which brackets four seconds of
            // flight plus eight seconds of smoke.
            Assert.False(rocket.RocketSmokeParticlEmitter.emit);
        }
    }
}
