/*
 * Spawns small pickups (wood, water bottles, stones) on the ground ahead of the walking player,
 * limited by a per-type stock that refills on a cooldown. Player movement drives the work: every 2
 * units walked it returns far items to the pool and then tries to spawn more. A timer, run from
 * Update or ManualUpdate, refills the stock. Zone messages from the event bus can block spawning
 * while a non-addition modifier is active. Stock counts and the save time are saved, and
 * RestoreFromModel adds stock for the time spent away.
 */
using System;
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.ZoneSystem.ZoneApi;
using Models;
using Models.FactoryManager;
using Models.SaveModels;
using Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Controllers.World.Spawn
{
    /// <summary>
    /// Holds one item type's limits: the most items that may exist at once and the seconds between
    /// refills.
    /// </summary>
    public class UnderfootResourceTemplate
    {
        public UnderfootResourceTemplate(string itemName, int maxCount, float cooldown)
        {
            ItemName = itemName;
            MaxSpawnCount = maxCount;
            Cooldown = cooldown;
        }

        public string ItemName { get; private set; }
        public int MaxSpawnCount { get; private set; }
        public float Cooldown { get; private set; }
    }

    public class UnderfootResourcesSpawnController : MonoBehaviour, ISubscriber
    {
        /// <summary>
        /// Equals 50 units squared; items farther than 50 units from the player are reclaimed.
        /// </summary>
        private const float SqrDistanceToRemove = 2500f;
        /// <summary>
        /// How far ahead of the player spawns happen, and twice the width of the spawn strip.
        /// </summary>
        private const float DistanceToSpawn = 40f;

        private Dictionary<string, UnderfootResourceTemplate> _templates =
            new Dictionary<string, UnderfootResourceTemplate>();
        List<World.Base.WorldItem> _spawnedItems = new List<World.Base.WorldItem>();
        private PlayerViewController _playerViewController;
        private ObjectPoolController _poolController;
        /// <summary>
        /// Stock per type: how many more items may be spawned now. GetWorldItem lowers it, and
        /// refills or reclaimed items raise it.
        /// </summary>
        private Dictionary<string, int> _itemsCountAvailable = new Dictionary<string, int>();
        /// <summary>
        /// Seconds left until each type's next refill.
        /// </summary>
        private Dictionary<string, float> _cooldownData = new Dictionary<string, float>();
        /// <summary>
        /// A separate copy of the keys, so UpdateCooldown can write into both dictionaries without
        /// enumerating them.
        /// </summary>
        private List<string> _availableItemsKeys;
        private List<World.Locations.LocationModifier> _activeModifiers = new List<World.Locations.LocationModifier>();
        /// <summary>
        /// The first refill tick comes 60 seconds after start; later ticks follow the step size.
        /// </summary>
        private float _cooldownTimer = 60;
        private Transform _itemsRoot;
        private float _waterLevel;
        /// <summary>
        /// Distance walked still to go before the next spawn pass.
        /// </summary>
        private float _updateTimer;
        private bool _initialized;

        /// <summary>
        /// The order matters: the root and references are set before the event hooks, and
        /// _initialized is set last so Update and OnCharacterMove do nothing until setup is done.
        /// </summary>
        public void Initialize(GameScenesManagement.GameSceneData levelData)
        {
            CreateUnderfootRootObject();

            _waterLevel = levelData.WaterLevel;
            _playerViewController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            _poolController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController;
            _playerViewController.PlayerMovementController.OnCharacterMove += OnCharacterMove;

            CreateTemplates();

            SubscribeToTopics();

            _initialized = true;
        }

        /// <summary>
        /// Shares _cooldownTimer with Update. Whichever drives it to zero applies its own step (3
        /// here, 10 there) and resets the timer to that step.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            _cooldownTimer -= deltaTime;
            if (_cooldownTimer <= 0)
            {
                UpdateCooldown(3);
                _cooldownTimer = 3;
            }
        }

        /// <summary>
        /// Must run after Initialize, because only types already in the templates are restored;
        /// unknown keys in the save are ignored.
        /// </summary>
        public void RestoreFromModel(SceneSaveModel sceneSaveModel)
        {
            if (sceneSaveModel.UnderfootResourcesSpawnSaveModel != null)
            {
                UnderfootResourcesSpawnSaveModel spawnSaveModel =
                    sceneSaveModel.UnderfootResourcesSpawnSaveModel;

                double deltaTime = DateTime.Now.Subtract(spawnSaveModel.SaveTime).TotalSeconds;
                foreach (KeyValuePair<string, int> pair in spawnSaveModel.RemainingAmountResources)
                {
                    if (_itemsCountAvailable.ContainsKey(pair.Key))
                    {
                        _itemsCountAvailable[pair.Key] = pair.Value;
                        if (_itemsCountAvailable[pair.Key] < _templates[pair.Key].MaxSpawnCount)
                        {
                            // Whole cooldowns elapsed while away become stock, and the remainder
                            // is taken off the current cooldown. For example, stone (cooldown 180)
                            // saved with 10 left and away 400 s: 2 restored, remainder 40, timer
                            // 140, stock min(12, 15) = 12.
                            int restoredObjects = (int)(deltaTime / _templates[pair.Key].Cooldown);
                            _cooldownData[pair.Key] -= ((float)deltaTime - restoredObjects * _templates[pair.Key].Cooldown);
                            _itemsCountAvailable[pair.Key] =
                                Mathf.Min(_itemsCountAvailable[pair.Key] + restoredObjects, _templates[pair.Key].MaxSpawnCount);
                        }
                    }
                }
            }
        }

        public UnderfootResourcesSpawnSaveModel GetSaveModel()
        {
            UnderfootResourcesSpawnSaveModel underfootSO = new UnderfootResourcesSpawnSaveModel();
            underfootSO.SaveTime = DateTime.Now;
            // Items still lying on the ground are added back, because their positions are not
            // saved; after loading, they count as stock that can spawn again.
            underfootSO.RemainingAmountResources = new Dictionary<string, int>(_itemsCountAvailable);
            foreach (World.Base.WorldItem obj in _spawnedItems)
            {
                if (underfootSO.RemainingAmountResources.ContainsKey(obj.ItemType))
                {
                    underfootSO.RemainingAmountResources[obj.ItemType] += 1;
                }
            }

            return underfootSO;
        }

        private void CreateTemplates()
        {
            // Dictionary.Add throws on a duplicate key, so this must run only once per instance.
            _templates.Add("water_bottle", new UnderfootResourceTemplate("water_bottle", 1, 600));
            _templates.Add("stone", new UnderfootResourceTemplate("stone", 15, 180));
            _templates.Add("wood", new UnderfootResourceTemplate("wood", 20, 120));
            _templates.Add("banana", new UnderfootResourceTemplate("banana", 3, 10));

            foreach (KeyValuePair<string, UnderfootResourceTemplate> pair in _templates)
            {
                _cooldownData[pair.Key] = pair.Value.Cooldown;
                _itemsCountAvailable.Add(pair.Key, pair.Value.MaxSpawnCount);
            }

            _availableItemsKeys = new List<string>(_itemsCountAvailable.Keys);
        }

        /// <summary>
        /// Runs once initialized, on a 10-second refill step.
        /// </summary>
        private void Update()
        {
            if (!_initialized)
            {
                return;
            }

            _cooldownTimer -= Time.deltaTime;
            if (_cooldownTimer <= 0)
            {
                UpdateCooldown(10);
                _cooldownTimer = 10;
            }
        }

        public void ManualDestroy()
        {
            // Unhooks from the move event and the bus before destroying, so neither keeps calling
            // into a destroyed object.
            _playerViewController.PlayerMovementController.OnCharacterMove -= OnCharacterMove;

            UnsubscribeFromTopics();
            if (_itemsRoot != null)
            {
                // Removes the parent of any spawned items still under it.
                Destroy(_itemsRoot.gameObject);
            }

            Destroy(gameObject);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.ZoneStateUpdate)
            {
                // Each activation adds one entry. A deactivation removes only the newest entry of
                // the same ModifierType, so two activations need two deactivations.
                ZoneStateUpdateMessage message = (ZoneStateUpdateMessage)baseMessage;
                if (message.ActivationState)
                {
                    _activeModifiers.Add(message.LocationModifier);
                }
                else
                {
                    for (int i = _activeModifiers.Count - 1; i >= 0; i--)
                    {
                        World.Locations.LocationModifier modifier = _activeModifiers[i];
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
            EventBus.Instance.Subscribe(Topic.ZoneStateUpdate, this);
        }

        private void UnsubscribeFromTopics()
        {
            EventBus.Instance.Unsubscribe(Topic.ZoneStateUpdate, this);
        }

        /// <summary>
        /// Samples terrain height 40 units ahead, at the centre and 20 units to each side; all
        /// three must be above the scene's water level.
        /// </summary>
        private bool CanSpawnObjectFrontOfPlayer()
        {
            Vector3 position = _playerViewController.CachedTransform.position + _playerViewController.CachedTransform.forward.normalized * DistanceToSpawn;
            Vector3 temp = position + _playerViewController.CachedTransform.right * DistanceToSpawn / 2;
            Vector3 temp2 = position - _playerViewController.CachedTransform.right * DistanceToSpawn / 2;

            return Terrain.activeTerrain.SampleHeight(position) > _waterLevel
                   && Terrain.activeTerrain.SampleHeight(temp) > _waterLevel
                   && Terrain.activeTerrain.SampleHeight(temp2) > _waterLevel;
        }

        private Vector3 GetRandomPointFronOfPlayer()
        {
            // Picks a point 20 to 40 units ahead and up to 20 units to either side, within the
            // strip checked above.
            Vector3 result = _playerViewController.CachedTransform.position +
                          _playerViewController.CachedTransform.forward.normalized * DistanceToSpawn * UnityEngine.Random.Range(0.5f, 1f) +
                          _playerViewController.CachedTransform.right * UnityEngine.Random.Range(-1f, 1f) * DistanceToSpawn / 2;

            // Raised 0.1 above the terrain so the item does not start inside the ground.
            result.y = Terrain.activeTerrain.SampleHeight(result) + 0.1f;
            return result;
        }

        private bool CanSpawnInPoint(Vector3 position)
        {
            RaycastHit hit;
            Ray ray = new Ray(position + Vector3.up * 2, Vector3.down);
            // The ray starts 2 units above and reaches 1 unit below the point. Its first hit must
            // be the terrain, so a point under any other collider, or more than 1 unit above the
            // ground, is rejected.
            return Physics.Raycast(ray, out hit, 3f) && hit.collider is TerrainCollider;
        }

        private void OnCharacterMove(Vector3 moveVector)
        {
            if (!_initialized)
            {
                return;
            }

            moveVector.y = 0;
            // Horizontal movement is the budget, so spawn checks run after about 2 units of
            // walking, whatever the frame rate.
            _updateTimer -= moveVector.magnitude;
            if (_updateTimer <= 0)
            {
                // Far items are reclaimed first, so the stock they give back can be used in the
                // same pass. The budget is reset to 2, not topped up by the overshoot.
                CheckDistanceToObjects();
                SpawnObjectsIfNeeded();
                _updateTimer = 2f;
            }
        }

        /// <summary>
        /// For each type, the step is taken off its timer. When the timer expires, one cooldown is
        /// added back, so any overshoot carries over. At most one item is added per expiry, and
        /// only while stock plus items on the ground is below the max. For example, wood with 15 in
        /// stock and 5 on the ground stays at 15.
        /// </summary>
        private void UpdateCooldown(float seconds)
        {
            foreach (string key in _availableItemsKeys)
            {
                _cooldownData[key] -= seconds;
                if (_cooldownData[key] <= 0)
                {
                    _cooldownData[key] += _templates[key].Cooldown;
                    int count = 0;
                    foreach (World.Base.WorldItem obj in _spawnedItems)
                    {
                        if (obj.ItemType == key)
                        {
                            count += 1;
                        }
                    }

                    if (_itemsCountAvailable[key] + count < _templates[key].MaxSpawnCount)
                    {
                        _itemsCountAvailable[key] += 1;
                    }
                }
            }
        }

        private void CheckDistanceToObjects()
        {
            // Iterates backwards because BackToPool removes entries from this list.
            for (int i = _spawnedItems.Count - 1; i >= 0; i--)
            {
                _spawnedItems[i].UpdateSqrDistanceToPlayer();
                if (_spawnedItems[i].SqrDistToPlayer > SqrDistanceToRemove)
                {
                    // False means the item's stock is given back, capped at the type's max.
                    BackToPool(_spawnedItems[i], false);
                }
            }
        }

        private void SpawnObjectsIfNeeded()
        {
            if (!CanSpawnObjectFrontOfPlayer())
            {
                return;
            }

            // Any active modifier without AdditionMode stops every spawn.
            for (int i = 0; i < _activeModifiers.Count; i++)
            {
                if (!_activeModifiers[i].AdditionMode)
                {
                    return;
                }
            }

            // Each pass tries at most one wood, one water bottle and one stone.
            if (_itemsCountAvailable["wood"] > 0)
            {
                SpawnObject("wood");
            }

            if (_itemsCountAvailable["water_bottle"] > 0)
            {
                SpawnObject("water_bottle");
            }

            if (_itemsCountAvailable["stone"] > 0)
            {
                SpawnObject("stone");
            }
        }

        private void SpawnObject(string itemName)
        {
            Vector3 spawnPos = GetRandomPointFronOfPlayer();
            // If the point fails the check nothing is taken, because stock is lowered only inside
            // GetWorldItem.
            if (CanSpawnInPoint(spawnPos))
            {
                World.Base.WorldItem obj = GetWorldItem(itemName);
                obj.GetCachedTransform().position = spawnPos;
                // The int Range gives a whole-degree yaw from 0 to 359.
                obj.GetCachedTransform().Rotate(Vector3.up, UnityEngine.Random.Range(0, 360));

                _spawnedItems.Add(obj);
            }
        }

        private World.Base.WorldItem GetWorldItem(string type)
        {
            // Stock is taken before the item is created. The pool is tried first; otherwise the
            // item's own prefab is used when it is set, and the default spawn prefab when it is
            // not.
            _itemsCountAvailable[type] -= 1;
            World.Base.ItemHolder item = ItemHolderFactory.GetItem(type, 1, 1f);
            World.Base.WorldItem trackable = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop(type) as World.Base.WorldItem;
            if (trackable == null)
            {
                string prefabName = item.Item.BaseProperties.DefaultSpawnPrefab;
                if (item.Item.PrefabsProperties.Initialized && !string.IsNullOrEmpty(item.Item.PrefabsProperties.Prefab))
                {
                    prefabName = item.Item.PrefabsProperties.Prefab;
                }

                trackable = AssetResourcesManager.InstantiateFromReference(prefabName, null, false).GetComponent<World.Base.WorldItem>();
            }

            trackable.Initialize(item);
            // The handler is removed again on collection or on return to the pool, so a reused
            // pooled item is not left with an old handler.
            trackable.OnWorldItemColled += OnWorldItemCollected;
            trackable.transform.SetParent(_itemsRoot);
            return trackable;
        }

        private void BackToPool(World.Base.WorldItem obj, bool decrementPoolSize)
        {
            obj.OnWorldItemColled -= OnWorldItemCollected;
            _poolController.Push(obj.ItemType, obj, true);
            // When the flag is true, the item is returned without giving back stock.
            if (!decrementPoolSize)
            {
                _itemsCountAvailable[obj.ItemType] = Mathf.Min(_itemsCountAvailable[obj.ItemType] + 1, _templates[obj.ItemType].MaxSpawnCount);
            }
            _spawnedItems.Remove(obj);
        }

        private void OnWorldItemCollected(World.Base.WorldItem item)
        {
            item.OnWorldItemColled -= OnWorldItemCollected;
            // A collected item stops being tracked but gives no stock back; only cooldown refills
            // replace it.
            _spawnedItems.Remove(item);
        }

        private void CreateUnderfootRootObject()
        {
            _itemsRoot = AssetResourcesManager.CreateEmptyGameObject("UnderfootRoot", null).transform;
        }
    }
}
