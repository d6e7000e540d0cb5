/*
 * Runs the scene's random events: a countdown timer rolls enemy spawns, a game-day check drops an
 * airdrop box, and a storm roll made when a save is loaded spreads coast loot. Initialize must run
 * first, because it creates the enemy and static-object managers that SetModel, SetNewGameSettings
 * and GetSaveModel use. It also subscribes to zone updates, and their modifiers can cancel spawns.
 * Spawn odds depend on the player's level, weapons, safe-place status and health. The storm
 * timestamp is saved alongside the static objects' models.
 */
using System;
using System.Collections.Generic;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.World.Locations;
using Controllers.World.Loot;
using Models;
using Models.SaveModels;
using UnityEngine;
using FactoryManager = Models.FactoryManager;
using PlayerStats = Models.PlayerStats;

namespace Controllers.World.SceneEnvironment
{
    /// <summary>
    /// Drives random world events: enemy spawns on a countdown timer, coast storms checked when
    /// a save is loaded and an airdrop once a game day.
    /// </summary>
    public class EnvironmentDirector : MonoBehaviour, ISubscriber
    {
        /// <summary>
        /// Item pool key of the airdrop template; its prefab is spawned, and its LootPoint is
        /// initialized with the same template.
        /// </summary>
        private const string AirdropBoxTemplateName = "airdrop_box";

        /// <summary>
        /// How high above the player an airdrop box starts to fall.
        /// </summary>
        private const float AirdropHeight = 50f;

        private Characters.PlayerControllers.PlayerViewController _player;
        public EnvironmentEnemyManager EnvironmentEnemyManager { get; private set; }
        public EnvironmentStaticObjectsManager EnvironmentStaticObjectsManager { get; private set; }

        /// <summary>
        /// Modifiers of the zones that are active now, filled and emptied by ZoneStateUpdate
        /// messages; one whose AdditionMode is false cancels enemy spawns.
        /// </summary>
        private readonly List<LocationModifier> _activeModifiers = new List<LocationModifier>();

        /// <summary>
        /// Wall-clock time of the last storm, saved and compared with DateTime.Now, so real time
        /// that passes while the game is closed still counts toward the next storm.
        /// </summary>
        private DateTime _lastStormTime;
        
        private float _updateTimer;

        /// <summary>
        /// Keeps ManualUpdate idle until Initialize has set the player and the managers.
        /// </summary>
        private bool _initialized;
        
        public void Initialize()
        {
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;

            EnvironmentEnemyManager = gameObject.AddComponent<EnvironmentEnemyManager>();
            EnvironmentEnemyManager.Initialize();

            EnvironmentStaticObjectsManager = gameObject.AddComponent<EnvironmentStaticObjectsManager>();
            EnvironmentStaticObjectsManager.Initialize();

            // The first enemy roll comes 30 to 59 seconds after start, because integer
            // Random.Range excludes its upper bound.
            _updateTimer = UnityEngine.Random.Range(30, 60);
            
            SubscribeToTopics();

            _initialized = true;
        }

        public EnvironmentDirectorSaveModel GetSaveModel()
        {
            var save = new EnvironmentDirectorSaveModel();
            save.StaticEnvironmentSaveModels = EnvironmentStaticObjectsManager.GetSaveModels();
            save.LastStormEventTime = _lastStormTime;
            return save;
        }
        
        public void SetModel(SceneSaveModel currSceneObj)
        {
            if (currSceneObj.EnvironmentDirectorSaveModel != null)
            {
                var model = currSceneObj.EnvironmentDirectorSaveModel;
                
                EnvironmentStaticObjectsManager.SetModels(model.StaticEnvironmentSaveModels);
                
                _lastStormTime = model.LastStormEventTime;
                // A loaded game rolls for a storm straight after its stored storm time is
                // restored.
                RollStormEvent();
            }
            else
            {
                SetNewGameSettings();
            }
        }

        public void SetNewGameSettings()
        {
            EnvironmentStaticObjectsManager.SetNewGameSettings();
            
            // A new game starts its storm clock now, so no storm can roll until more seconds than
            // GetFullCycleTime() returns have passed.
            _lastStormTime = DateTime.Now;
        }

        public void ManualDestroy()
        {
            EnvironmentEnemyManager.ManualDestroy();
            
            UnsubscribeFromTopics();
            
            Destroy(gameObject);
        }
        
        public void ManualUpdate(float deltaTime)
        {
            if (!_initialized)
                return;

            // Called every frame; it returns at once unless the game day has moved on.
            DropAirdropOnNewDay();

            _updateTimer -= deltaTime;
            if (_updateTimer <= 0)
            {
                // After an enemy event the next roll waits 180 to 299 seconds; after a failed roll
                // it waits 30 to 59.
                _updateTimer = RollEnemyEvent() ? UnityEngine.Random.Range(180, 300) : UnityEngine.Random.Range(30, 60);
            }
        }
        
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.ZoneStateUpdate)
            {
                // On deactivation only one entry is removed, the most recently added one with the
                // same ModifierType, so each activation needs its own deactivation; entries are
                // matched by type, not by the instance sent.
                var message = (ZoneStateUpdateMessage) baseMessage;
                if (message.ActivationState)
                {
                    _activeModifiers.Add(message.LocationModifier);
                }
                else
                {
                    for (int i = _activeModifiers.Count - 1; i >= 0; i--)
                    {
                        var modifier = _activeModifiers[i];
                        if (modifier.ModifierType == message.LocationModifier.ModifierType)
                        {
                            _activeModifiers.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }
        
        private void SubscribeToTopics()
        {
            MainManagers.EventBus.EventBus.Instance.Subscribe(Topic.ZoneStateUpdate, this);
        }

        private void UnsubscribeFromTopics()
        {
            MainManagers.EventBus.EventBus.Instance.Unsubscribe(Topic.ZoneStateUpdate, this);
        }

        /// <summary>
        /// Returns whether an enemy event happened, which ManualUpdate uses to choose the long wait
        /// or the short one.
        /// </summary>
        private bool RollEnemyEvent()
        {
            if (_player == null)
                return false;
            
            // The coefficient is a percent chance: with 32, rolls 0 to 31 out of 0..99 succeed,
            // and a coefficient of 0 never succeeds.
            if (UnityEngine.Random.Range(0, 100) < GetEnemyEventCoeff())
            {
                for (int i = _activeModifiers.Count - 1; i >= 0; i--)
                {
                    var modifier = _activeModifiers[i];
                    // A modifier that is not in addition mode cancels the spawn, but the roll
                    // still counts as an event, so the long wait follows.
                    if (!modifier.AdditionMode)
                    {
                        return true;
                    }
                }
                
                // Integer Random.Range excludes its upper bound, so this asks for one enemy.
                EnvironmentEnemyManager.SpawnEnemy(GetFormToSpawn(), UnityEngine.Random.Range(1, 2));
                return true;
            }
            return false;
        }

        /// <summary>
        /// On a game day later than the last airdrop's, an airdrop box falls on its parachute 10 to
        /// 20 units beside the player; its loot point opens with the use button.
        /// </summary>
        private void DropAirdropOnNewDay()
        {
            // The day is written before the box spawns, which limits airdrops to one per game day.
            var playerStats = _player.GlobalPlayer.PlayerStatsController;
            int gameDay = GameTimeController.Instance.GetCurrentGameDay();
            if (gameDay <= playerStats.LastAirDropDay)
                return;

            playerStats.LastAirDropDay = gameDay;
            var template = FactoryManager.ItemBasePool.GetItem(AirdropBoxTemplateName);
            var box = AssetResourcesManager.InstantiateFromReference(template.PrefabsProperties.Prefab, gameObject);
            // A random ground-plane direction scaled to 10 to 20 units; the box is placed that far
            // from the player horizontally and AirdropHeight above them.
            var offset = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(10f, 20f);
            box.transform.position = _player.CachedTransform.position + new Vector3(offset.x, AirdropHeight, offset.y);
            box.GetComponent<LootPoint>().Initialize(template);
        }

        public void RollStormEvent()
        {
            var terrainResourcesManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager
                .TerrainResourcesManager;

            if (terrainResourcesManager == null)
                return;
            
            // Wall-clock seconds since the last storm, compared directly with the value
            // GetFullCycleTime() returns.
            var lastStormDelayTime = DateTime.Now.Subtract(_lastStormTime).TotalSeconds;

            if (lastStormDelayTime > GameTimeController.Instance.GetFullCycleTime())
            {
                // Once that interval has passed, each call has a 10 percent chance (rolls 90 to
                // 99); a miss leaves _lastStormTime unchanged, so a later call can try again.
                if (UnityEngine.Random.Range(0, 100) >= 90)
                {
                    _lastStormTime = DateTime.Now;
                    // Spawns coast_loot_box items with the arguments 4 and 8, then shows the
                    // localized storm notice.
                    terrainResourcesManager.CoastItemSpawnController
                        .SpawnCoastItems("coast_loot_box", 4, 8);
                    
                    GameManager.Instance.DataManager.MainGameLogic.LevelManager
                        .Player.PlayerUiController
                        .ShowNotification(Localization.Get("ui-storm_event_notification"), 5); 
                }
            }
        }

        /// <summary>
        /// Builds the spawn chance in percent. For example, a player of level 4 or higher carrying
        /// an ak47 and an svd gets 13; a safe place adds 5 to 9 and low health adds 10 to 14, so 13
        /// + 7 + 12 gives 32.
        /// </summary>
        private float GetEnemyEventCoeff()
        {
            //Нет смысла проверять нападения, если нет умений
            if (_player.GlobalPlayer.PlayerSkillsController.PlayerLevel < 4)
                return 0;
            
            CheckPlayerInventoryAndIncCoeff(out var coeff);

            if (GameManager.Instance.DataManager.MainGameLogic.LevelManager.IsPlayerInSafePlace())
            {
                coeff += UnityEngine.Random.Range(5, 10);
            }

            //При низких хп враги чувствуют себя свободнее 
            if (_player.GlobalPlayer.PlayerStatsController.LiveStats.Health.CurrentState ==
                PlayerStats.PlayerStatState.Low)
            {
                coeff += UnityEngine.Random.Range(10, 15);
            }

            return coeff;
        }

        /// <summary>
        /// Each listed weapon counts once if at least one is held, whatever the amount; all nine
        /// together add 61.
        /// </summary>
        private void CheckPlayerInventoryAndIncCoeff(out float coeff)
        {
            coeff = 0;
            var inventory = _player.GlobalPlayer.InventoryController.PlayerInventory;

            if (inventory.GetAmountResourceByName("ak47") > 0)
                coeff += 5;
            
            if (inventory.GetAmountResourceByName("m16") > 0)
                coeff += 5;
            
            if (inventory.GetAmountResourceByName("p90") > 0)
                coeff += 5;
            
            if (inventory.GetAmountResourceByName("mp5") > 0)
                coeff += 5;
            
            if (inventory.GetAmountResourceByName("desert_eagle") > 0)
                coeff += 5;
            
            if (inventory.GetAmountResourceByName("svd") > 0)
                coeff += 8;
            
            if (inventory.GetAmountResourceByName("barrett") > 0)
                coeff += 8;
            
            if (inventory.GetAmountResourceByName("rg6") > 0)
                coeff += 10;
            
            if (inventory.GetAmountResourceByName("rocket_launcher") > 0)
                coeff += 10;
        }

        private Spawn.BasicLifeFormType GetFormToSpawn()
        {
            // Within 0.1 of either end of this smooth 0..1 cycle value, 5 percent of spawns are
            // zombies and the rest are wolves; at any other time a fox spawns.
            var dayTime = GameTimeController.Instance.GetDayNightCycleSmoothPercent();

            //Ночь - жрет каждый
            if (dayTime > 0.9f || dayTime < 0.1f)
            {
                if (UnityEngine.Random.Range(0, 100) < 5)
                {
                    return Spawn.BasicLifeFormType.Zombie;
                }
                else
                {
                    return Spawn.BasicLifeFormType.Wolf;
                }
            }

            return Spawn.BasicLifeFormType.Fox;
        }
    }
}
