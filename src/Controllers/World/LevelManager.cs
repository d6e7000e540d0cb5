using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.GameScenesManagement;
using Controllers.World.Locations;
using Controllers.World.SceneEnvironment;
using Controllers.World.Spawn;
using Controllers.World.Technics.SafeHouse;
using Models.Interactive.Interfaces;
using Models.MovementObjects;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Controllers.World
{
    /// <summary>
    /// The loaded scene: it creates the level's parts, restores them from the scene's save, ticks
    /// them and gathers their save.
    /// </summary>
    public class LevelManager : MonoBehaviour
    {
        public GameSceneData SelectedScene { get; private set; }

        public ObjectPoolController ObjectPoolController { get; private set; }

        public ItemCreationManager ItemCreationManager { get; private set; }

        public PlayerViewController Player { get; private set; }

        public PlayerBagSpawnController PlayerBagSpawnController { get; private set; }

        public SceneVehiclesSpawnController SceneVehiclesSpawnController { get; private set; }

        public TerrainResourcesManager TerrainResourcesManager { get; private set; }

        public PlayerConstructionsManager PlayerConstructionsManager { get; private set; }

        public WayPointController WayPointController { get; private set; }

        public WorldEnvironmentController WorldEnvironmentController { get; private set; }

        public bool EnableDebug { get; set; }

        private LevelGameLogicManager _levelGameLogicManager;

        private PrePlacedBuilding[] _prePlacedBuildings = new PrePlacedBuilding[0];

        private EnvironmentDirector _environmentDirector;

        private LocationsManager _locationsManager;

        /// <summary>
        /// How near a safe-house terminal the player must stand to be in its safe house.
        /// </summary>
        private const float SafePlaceRadius = 20f;

        public void Initialize(GameSceneData selectedScene, SceneSaveModel sceneSaveModel)
        {
            SelectedScene = selectedScene;

            // The scene's ground and waters stand first: what is placed after takes its height.
            // Its sky and its location stand before the parts that look them up.
            InstantiateSceneContent(LevelContentType.Terrain);
            InstantiateSceneContent(LevelContentType.SkyboxAndWeather);
            InstantiateSceneContent(LevelContentType.Locations);

            ObjectPoolController = AssetResourcesManager.CreateEmptyGameObject("ObjectPoolController", transform).AddComponent<ObjectPoolController>();
            ObjectPoolController.Initialize();

            // The scene's buildings stand before the player comes, as scene objects do: the
            // player's interaction finds the safe-house terminals among them while it is made.
            var buildings = InstantiateSceneContent(LevelContentType.PrePlacedBuildings);
            if (buildings != null)
            {
                _prePlacedBuildings = buildings.GetComponentsInChildren<PrePlacedBuilding>();
            }

            // The player's controllers look the player up here while they are made.
            Player = AssetResourcesManager.InstantiateFromReference("Player").GetComponent<PlayerViewController>();
            Player.Initialize();
            SetPrePlacedBuildingsModels(sceneSaveModel);

            // The environment's parts look the controller up here while they are made.
            WorldEnvironmentController = AssetResourcesManager.CreateEmptyGameObject("WorldEnvironmentController", transform).AddComponent<WorldEnvironmentController>();
            WorldEnvironmentController.Initialize(selectedScene);

            ItemCreationManager = AssetResourcesManager.CreateEmptyGameObject("ItemCreationManager", transform).AddComponent<ItemCreationManager>();
            ItemCreationManager.Initialize();

            // The placers find their cells through this property while the zones are made.
            TerrainResourcesManager = AssetResourcesManager.CreateEmptyGameObject("TerrainResourcesManager", transform).AddComponent<TerrainResourcesManager>();
            TerrainResourcesManager.Initialize(selectedScene);
            TerrainResourcesManager.SetModel(sceneSaveModel);

            // The lifts among the constructions take their way points from here when restored.
            WayPointController = AssetResourcesManager.CreateEmptyGameObject("WayPointController", transform).AddComponent<WayPointController>();

            PlayerConstructionsManager = AssetResourcesManager.CreateEmptyGameObject("PlayerConstructionsManager", transform).AddComponent<PlayerConstructionsManager>();
            PlayerConstructionsManager.Initialize(this);
            if (sceneSaveModel != null)
            {
                PlayerConstructionsManager.RestoreFromModel(sceneSaveModel);
            }

            UI.GameUi.GameDialogs.IngameOptionsPanel.ApplySavedSettings(this);

            AssetResourcesManager.CreateEmptyGameObject("ActivatedObjectsManager", transform).AddComponent<ActivatedObjectsManager>().Init(GameManager.Instance);

            _levelGameLogicManager = AssetResourcesManager.CreateEmptyGameObject("LevelGameLogicManager", transform).AddComponent<LevelGameLogicManager>();
            _levelGameLogicManager.Initialize(GameManager.Instance);

            PlayerBagSpawnController = AssetResourcesManager.CreateEmptyGameObject("PlayerBagSpawnController", transform).AddComponent<PlayerBagSpawnController>();
            PlayerBagSpawnController.Initialize();
            PlayerBagSpawnController.SpawnBagViewsOnSceneLoading();

            _environmentDirector = AssetResourcesManager.CreateEmptyGameObject("EnvironmentDirector", transform).AddComponent<EnvironmentDirector>();
            _environmentDirector.Initialize();
            _locationsManager = AssetResourcesManager.CreateEmptyGameObject("LocationsManager", transform).AddComponent<LocationsManager>();
            _locationsManager.Initialize();
            if (sceneSaveModel != null)
            {
                _environmentDirector.SetModel(sceneSaveModel);
            }
            else
            {
                _environmentDirector.SetNewGameSettings();
            }

            if (sceneSaveModel != null && sceneSaveModel.LocationsSaveModels != null)
            {
                _locationsManager.RestoreState(sceneSaveModel.LocationsSaveModels);
            }
            else
            {
                _locationsManager.SetNewGameSettings();
            }

            SceneVehiclesSpawnController = AssetResourcesManager.CreateEmptyGameObject("SceneVehiclesSpawnController", transform).AddComponent<SceneVehiclesSpawnController>();
            SceneVehiclesSpawnController.Initialize();
            SceneVehiclesSpawnController.SpawnVehiclesOnSceneLoading();
            // A player saved inside a vehicle gets into the nearest one again.
            var stats = Player.GlobalPlayer.PlayerStatsController;
            if (stats.IsInsideVehicle)
            {
                var vehicle = SceneVehiclesSpawnController.FindNearestToPlayerVehicle(Player.CachedTransform.position) as IBaseInteractive;
                if (vehicle != null)
                {
                    stats.IsInsideVehicle = false;
                    vehicle.Use(Player);
                }
            }

            CreateMapBounds();
        }

        public Vector3 GetDefaultSpawnPositionOnCurrentScene()
        {
            return SelectedScene.RespawnPosition;
        }

        /// <summary>
        /// The player is in a safe place while standing in a safe house, near its terminal.
        /// </summary>
        public bool IsPlayerInSafePlace()
        {
            var playerPosition = Player.CachedTransform.position;
            foreach (var terminal in FindObjectsOfType<SafeHouseTerminalController>())
            {
                if ((terminal.transform.position - playerPosition).sqrMagnitude <= SafePlaceRadius * SafePlaceRadius)
                {
                    return true;
                }
            }

            return false;
        }

        public SceneSaveModel GetModel()
        {
            var sceneSaveModel = new SceneSaveModel { SceneName = SelectedScene.SceneName };
            TerrainResourcesManager.AddDataToSaveModel(sceneSaveModel);
            _levelGameLogicManager.AddDataToSaveModel(sceneSaveModel);
            PlayerConstructionsManager.AddPlayerConstructionsDataToSaveModel(sceneSaveModel);

            sceneSaveModel.PrePlacedBuildingsSaveModels = new List<BaseComponentsSaveModel>();
            foreach (var building in _prePlacedBuildings)
            {
                sceneSaveModel.PrePlacedBuildingsSaveModels.Add(building.GetModel());
            }

            sceneSaveModel.EnvironmentDirectorSaveModel = _environmentDirector.GetSaveModel();
            sceneSaveModel.LocationsSaveModels = _locationsManager.GetLocationSaveModels();
            return sceneSaveModel;
        }

        /// <summary>
        /// Takes the level down: the player, its items and bags, and the level's own objects.
        /// </summary>
        public void ManualDestroy()
        {
            _locationsManager.ManualDestroy();
            _environmentDirector.ManualDestroy();
            PlayerBagSpawnController.ManualDestroy();
            foreach (var building in _prePlacedBuildings)
            {
                building.ManualDestroy();
            }

            SceneVehiclesSpawnController.ManualDestroy();
            ItemCreationManager.ManualDestroy();
            PlayerConstructionsManager.ManualDestroy();
            Player.ManualDestroy();
            // The next scene's objects come in this frame, and only one scene's may stand.
            DestroyImmediate(gameObject);
        }

        public void ManualUpdate(float deltaTime)
        {
            WorldEnvironmentController.ManualUpdate(deltaTime);
            TerrainResourcesManager.ManualUpdate(deltaTime);
            PlayerConstructionsManager.ManualUpdate(deltaTime);
            foreach (var building in _prePlacedBuildings)
            {
                building.ManualUpdate(deltaTime);
            }
            _environmentDirector.ManualUpdate(deltaTime);
            _locationsManager.ManualUpdate(deltaTime);
        }

        /// <summary>
        /// The scene's part of that type, where its data names the part's prefab; null where it
        /// names none.
        /// </summary>
        private GameObject InstantiateSceneContent(LevelContentType contentType)
        {
            var prefab = SelectedScene.GetLevelContent(contentType) as JSONObject;
            if (prefab != null && string.IsNullOrEmpty(prefab.str) == false)
            {
                return AssetResourcesManager.InstantiateFromReference(prefab.str, gameObject);
            }

            return null;
        }

        /// <summary>
        /// A building the scene's save has (by its BuildingId) is restored from it; the others, or
        /// all in a scene never saved, start fresh from their data.
        /// </summary>
        private void SetPrePlacedBuildingsModels(SceneSaveModel sceneSaveModel)
        {
            var saveModels = new Dictionary<string, BaseComponentsSaveModel>();
            if (sceneSaveModel != null && sceneSaveModel.PrePlacedBuildingsSaveModels != null)
            {
                foreach (var saveModel in sceneSaveModel.PrePlacedBuildingsSaveModels)
                {
                    saveModels[saveModel.TemplateName] = saveModel;
                }
            }

            foreach (var building in _prePlacedBuildings)
            {
                BaseComponentsSaveModel saveModel;
                if (saveModels.TryGetValue(building.BuildingId, out saveModel))
                {
                    building.SetModel(saveModel);
                }
                else
                {
                    building.Initialize(null);
                }
            }
        }

        /// <summary>
        /// The map's edge: a trigger wall along each side of the scene's map bounds, which opens the
        /// map when the player walks into it. The bounds' position is the scene's centre, as the
        /// space cells take it.
        /// </summary>
        private void CreateMapBounds()
        {
            var bounds = (Rect)SelectedScene.GetLevelContent(LevelContentType.MapBounds);
            float halfWidth = bounds.width / 2f;
            float halfHeight = bounds.height / 2f;
            var root = AssetResourcesManager.CreateEmptyGameObject("MapBounds", transform);
            CreateMapBoundsWall(root, new Vector3(bounds.x - halfWidth, 0f, bounds.y), new Vector3(1f, 100f, bounds.height));
            CreateMapBoundsWall(root, new Vector3(bounds.x + halfWidth, 0f, bounds.y), new Vector3(1f, 100f, bounds.height));
            CreateMapBoundsWall(root, new Vector3(bounds.x, 0f, bounds.y - halfHeight), new Vector3(bounds.width, 100f, 1f));
            CreateMapBoundsWall(root, new Vector3(bounds.x, 0f, bounds.y + halfHeight), new Vector3(bounds.width, 100f, 1f));
        }

        private static void CreateMapBoundsWall(GameObject root, Vector3 position, Vector3 size)
        {
            var wall = AssetResourcesManager.CreateEmptyGameObject("MapBoundsTrigger", root.transform);
            wall.transform.position = position;
            var collider = wall.AddComponent<BoxCollider>();
            collider.isTrigger = true;
            collider.size = size;
            wall.AddComponent<MapBoundsTrigger>();
        }
    }
}
