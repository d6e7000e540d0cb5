/*
 * Checks start-up and a few core services on a freshly started game. The managers GameManager
 * builds have to exist, and it and SoundManager have to be registered as their instances. Money
 * can be paid only within the balance, a reference name resolves to its JSON data set, and an
 * object pool hands back only what was pushed under a given key. PooledThing is the smallest
 * IPoolObject the pool accepts, a wrapper around one transform.
 */
using Controllers;
using Controllers.MainManagers.GameReferences;
using Models;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void GameStartsWithItsManagersAndRunsFramesWithoutErrors()
        {
            var game = TestGame.Start();
            TestGame.Run(2f);

            Assert.Same(game, GameManager.Instance);
            Assert.NotNull(game.DataManager.NetworkPart.NetworkApi);
            Assert.NotNull(game.DataManager.ResourcesManager.SettingsManager.CurrentPreset.GraphicsSettings);
            Assert.NotNull(game.DataManager.MainGameLogic);
            Assert.NotNull(game.DisplayManager.UIRoot);
            Assert.Same(game.SoundManager, SoundManager.Instance);
            Assert.Empty(TestGame.Errors);
        }

        [Fact]
        public void MoneyIsPaidWithinTheBalanceOnly()
        {
            var money = TestGame.Start().DataManager.ShopManager.GameMoney;
            // The balance is read from PlayerPrefs under GameMoney, so setting it there sets what
            // PayPrice checks.
            PlayerPrefs.SetInt("GameMoney", 100);
            int? announced = null;
            money.OnMoneyChanged += amount => announced = amount;

            Assert.True(money.PayPrice(30));
            Assert.Equal(70, money.GetMoneyAmount());
            Assert.Equal(70, announced);

            announced = null;
            // 71 exceeds the 70 left, so PayPrice returns false, the balance stays, and
            // OnMoneyChanged does not fire.
            Assert.False(money.PayPrice(71));
            Assert.Equal(70, money.GetMoneyAmount());
            Assert.Null(announced);
        }

        [Fact]
        public void ReferenceNameResolvesToItsDataSet()
        {
            var references = TestGame.Start().DataManager.ResourcesManager.ReferencesManager;

            var buildings = new JSONObject(references.GetReference(ReferencesNames.PrePlacedBuildings));

            // The n field is the JSONObject's numeric value.
            Assert.Equal(2, buildings["oil_refinery"]["hours_to_spawn_gas"].n);
        }

        [Fact]
        public void PoolGivesBackWhatWasPushedUnderItsKeyOnly()
        {
            TestGame.Start();
            var pool = new GameObject("Pool").AddComponent<ObjectPoolController>();
            pool.Initialize();
            var item = new PooledThing(new GameObject("Thing"));

            // Push deactivates the object and Pop reactivates it; an unknown key, or a key already
            // emptied, gives null.
            pool.Push("thing", item);
            Assert.False(item.Transform.gameObject.activeSelf);

            Assert.Null(pool.Pop("other"));
            Assert.Same(item, pool.Pop("thing"));
            Assert.True(item.Transform.gameObject.activeSelf);
            Assert.Null(pool.Pop("thing"));
        }

        private class PooledThing : IPoolObject
        {
            public readonly Transform Transform;

            public PooledThing(GameObject gameObject)
            {
                Transform = gameObject.transform;
            }

            public Transform GetCachedTransform() { return Transform; }
            public void OnObjectPulled() { }
            public void OnObjectGetFromPull() { }
        }
    }
}
