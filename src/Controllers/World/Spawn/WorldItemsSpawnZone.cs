/*
 * Places world items at random points inside a triangulated zone and keeps each point as a placer.
 * A placer remembers its item, its position and whether it was collected. Each placer registers
 * with the space-partition cluster that holds its position, and its item is taken from the pool
 * only while that cluster is active. The zone either spawns fresh placers or restores saved ones;
 * once CooldownHours have passed since the saved spawn time, it spawns fresh instead. Init must
 * run before spawning or restoring, because placers use the zone's root object and random points.
 */
using System.Collections.Generic;
using Controllers.World.Base;
using Controllers.ZoneSystem.ZoneApi;
using Models.SaveModels.SpawnZone;
using UnityEngine;
using Controllers.MainManagers.EventBus;
using Controllers.World.SpacePartitioning;

namespace Controllers.World.Spawn
{
    public class WorldItemSpawnPlacer : IClusterObject
    {
        public Controllers.World.SpacePartitioning.GameSpaceCluster OwnerCluster;

        public Vector3 Position;
        public string ItemName;
        public bool IsCollected;

        public GameObject RootObject;

        private ResourcePlacerSaveModel _saveModel;
        private Controllers.World.Base.WorldItem _spawnedItem;

        /// <summary>
        /// Only a ResourcePlacerSaveModel fills the fields; without one, the caller sets Position
        /// and ItemName and then calls InitSaveModel.
        /// </summary>
        public WorldItemSpawnPlacer(PlacerBaseSaveModel saveModel = null)
        {
            _saveModel = saveModel as ResourcePlacerSaveModel;
            if (_saveModel != null)
            {
                IsCollected = _saveModel.PlacerEmpty;
                Position = _saveModel.Position;
                ItemName = _saveModel.ObjectName;
            }
        }

        /// <summary>
        /// Copies Position and ItemName as they are now, so set them first. GetSaveModel needs this
        /// or a save model passed to the constructor.
        /// </summary>
        public void InitSaveModel()
        {
            _saveModel = new ResourcePlacerSaveModel();
            _saveModel.PlacerEmpty = false;
            _saveModel.Position = Position;
            _saveModel.ObjectName = ItemName;
        }

        public ResourcePlacerSaveModel GetSaveModel()
        {
            // Only the collected flag is refreshed; position and name keep their saved values.
            _saveModel.PlacerEmpty = IsCollected;
            return _saveModel;
        }

        public void ActivateObject()
        {
            // A collected placer never shows an item again.
            if (IsCollected)
                return;

            World.Base.ItemHolder item =
                Models.FactoryManager.ItemHolderFactory.GetItem(ItemName, 1, 1f);

            // The pool is tried first; otherwise the item's own prefab is used when it is set, and
            // the default spawn prefab when it is not.
            _spawnedItem = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop(ItemName) as Controllers.World.Base.WorldItem;
            if (_spawnedItem == null)
            {
                string prefabName = item.Item.BaseProperties.DefaultSpawnPrefab;
                if (item.Item.PrefabsProperties.Initialized && !string.IsNullOrEmpty(item.Item.PrefabsProperties.Prefab))
                {
                    prefabName = item.Item.PrefabsProperties.Prefab;
                }

                _spawnedItem =
                    AssetResourcesManager.InstantiateFromReference(prefabName, null, false).GetComponent<Controllers.World.Base.WorldItem>();
            }

            _spawnedItem.Initialize(item);

            _spawnedItem.GetCachedTransform().parent = RootObject.transform;
            _spawnedItem.GetCachedTransform().position = Position;

            _spawnedItem.OnWorldItemColled += OnObjectCollected;
        }

        public void DeactivateObject()
        {
            // Safe to call repeatedly: after the first call _spawnedItem is null and nothing
            // happens.
            if (_spawnedItem != null)
            {
                _spawnedItem.OnWorldItemColled -= OnObjectCollected;
                // The item goes back to the pool and the placer keeps its data, so activating
                // again builds a fresh item.
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Push(ItemName, _spawnedItem, false);
                _spawnedItem = null;
            }
        }

        public void ManualUpdate(float timeDelta)
        {
        }

        public Vector3 GetPosition()
        {
            return Position;
        }

        public void UpdateOwnerCluster()
        {
            // Acts only when the placer has no cluster yet or its position has left the old one.
            // The shown code never moves Position, so in practice this runs once per placer.
            if (OwnerCluster == null || !OwnerCluster.IsPointInside(Position))
            {
                if (OwnerCluster != null)
                {
                    OwnerCluster.RemoveClusterObject(this);
                }
                
                OwnerCluster = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.FastClusterSearch(Position);
                OwnerCluster.AddClusterObject(this);

                // Matches the item to the cluster's current state right away; after that the
                // cluster decides when to activate or deactivate.
                if (!OwnerCluster.IsActive)
                {
                    DeactivateObject();
                }
                else
                {
                    if (_spawnedItem == null)
                    {
                        ActivateObject();
                    }
                }
            }
        }

        private void OnObjectCollected(Controllers.World.Base.WorldItem item)
        {
            // Marks the placer as collected, which keeps it out of the saved placers.
            IsCollected = true;
            DeactivateObject();
        }
    }

    /// <summary>
    /// GetComponent in Init relies on this attribute to find the zone's triangulation.
    /// </summary>
    [RequireComponent(typeof(TriangulateZoneApi))]
    public class WorldItemsSpawnZone : SpawnZone
    {
        public string ZoneId;
        public float CooldownHours;
        public List<SerializedWorldItemSpawnType> SpawnList;
        
        private System.DateTime _spawnTime;
        
        private TriangulateZoneApi _zoneApi;
        
        private readonly List<WorldItemSpawnPlacer> _placers = new List<WorldItemSpawnPlacer>();

        public override void Init(GameObject rootObject)
        {
            base.Init(rootObject);
            _zoneApi = GetComponent<TriangulateZoneApi>();
        }

        public void SpawnDefault()
        {
            // The spawn time is the start of the cooldown that SetModel checks later.
            _spawnTime = System.DateTime.Now;
            SpawnObjects();
        }

        public void SetModel(SpawnZoneSaveModel saveModel)
        {
            System.TimeSpan deltaTime = System.DateTime.Now.Subtract(saveModel.SpawnTime);

            // Hours converted to milliseconds; for example, 2 hours gives 7,200,000 ms. Once that
            // much time has passed, the saved placers are dropped and a fresh set is spawned.
            if (deltaTime.TotalMilliseconds >= CooldownHours * 60f * 60f * 1000f)
            {
                SpawnDefault();
            }
            else
            {
                // The original spawn time is kept, so the cooldown keeps counting from the first
                // spawn rather than from this load.
                _spawnTime = saveModel.SpawnTime;
                foreach (PlacerBaseSaveModel placerSaveModel in saveModel.PlacerSaveModels)
                {
                    WorldItemSpawnPlacer worldItemSpawnPlacer = new WorldItemSpawnPlacer(placerSaveModel);

                    worldItemSpawnPlacer.RootObject = RootObject;
                    worldItemSpawnPlacer.UpdateOwnerCluster();
                    _placers.Add(worldItemSpawnPlacer);
                }
            }
        }

        public SpawnZoneSaveModel GetSaveModel()
        {
            SpawnZoneSaveModel saveModel = new SpawnZoneSaveModel();

            saveModel.SpawnTime = _spawnTime;
            saveModel.ZoneId = ZoneId;
            saveModel.PlacersType = SpawnZoneSaveModel.ResourcePlacers;
            saveModel.PlacerSaveModels = new List<PlacerBaseSaveModel>();

            foreach (WorldItemSpawnPlacer placer in _placers)
            {
                // Collected placers are left out, so after a reload they no longer exist.
                if (placer.IsCollected)
                    continue;

                saveModel.PlacerSaveModels.Add(placer.GetSaveModel());
            }

            return saveModel;
        }

        /// <summary>
        /// Returns every shown item to the pool; the placers themselves stay in the list.
        /// </summary>
        public void ManualDestory()
        {
            if (_placers != null)
            {
                foreach (WorldItemSpawnPlacer worldItemSpawnPlacer in _placers)
                {
                    if (worldItemSpawnPlacer != null)
                    {
                        worldItemSpawnPlacer.DeactivateObject();
                    }
                }
            }
        }

        protected override void SpawnObjects()
        {
            foreach (SerializedWorldItemSpawnType worldItemSpawnType in SpawnList)
            {
                for (int i = 0; i < worldItemSpawnType.Amount; i++)
                {
                    // Chance is a percentage and each of the Amount tries rolls on its own; for
                    // example, Amount 5 with Chance 40 gives about two placers. Chance 100 always
                    // passes.
                    if (Random.Range(0f, 100f) <= worldItemSpawnType.Chance)
                    {
                        WorldItemSpawnPlacer worldItemSpawnPlacer = new WorldItemSpawnPlacer();
                        Vector3 position = _zoneApi.GetRandomPointVector3();
                        worldItemSpawnPlacer.Position = position;
                        worldItemSpawnPlacer.ItemName = worldItemSpawnType.WorldItemToSpawn.ItemType;
                        worldItemSpawnPlacer.RootObject = RootObject;
                        worldItemSpawnPlacer.UpdateOwnerCluster();
                        // Called after Position and ItemName are set, because InitSaveModel copies
                        // them.
                        worldItemSpawnPlacer.InitSaveModel();
                        _placers.Add(worldItemSpawnPlacer);
                    }
                }
            }
        }
    }
}
