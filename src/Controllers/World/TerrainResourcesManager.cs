using System.Collections.Generic;
using Controllers.GameScenesManagement;
using Controllers.World.SpacePartitioning;
using Controllers.World.Spawn;
using Controllers.World.Underwater;
using Models.SaveModels;
using Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Controllers.World
{
    /// <summary>
    /// What the level's ground holds: the space cells, the spawn zones of the scene (producers,
    /// world items, creatures, fish), the underfoot items and the coast items. The scene's zones
    /// come from the prefab its data names under SpawnZones; a scene without one has none.
    /// </summary>
    public class TerrainResourcesManager : MonoBehaviour
    {
        public GameSpaceManager GameSpaceManager { get; private set; }
        public CoastItemSpawnController CoastItemSpawnController { get; private set; }
        public UnderfootResourcesSpawnController UnderfootResourcesSpawnController { get; private set; }
        public ResourceSpawnZonesAgregator ResourceSpawnZonesAgregator { get; private set; }

        private BasicLifeFormsSpawnZone[] _lifeFormsSpawnZones = new BasicLifeFormsSpawnZone[0];
        private FishSpawnZone[] _fishSpawnZones = new FishSpawnZone[0];

        /// <summary>
        /// Needs the level's player and object pool. The cells come first: every placer looks its
        /// cell up here.
        /// </summary>
        public void Initialize(GameSceneData sceneData)
        {
            GameSpaceManager = AssetResourcesManager.CreateEmptyGameObject("GameSpaceManager", transform).AddComponent<GameSpaceManager>();
            GameSpaceManager.Initialize(sceneData);

            CoastItemSpawnController = AssetResourcesManager.CreateEmptyGameObject("CoastItemSpawnController", transform).AddComponent<CoastItemSpawnController>();
            CoastItemSpawnController.Initialize(sceneData);

            UnderfootResourcesSpawnController = AssetResourcesManager.CreateEmptyGameObject("UnderfootResourcesSpawnController", transform).AddComponent<UnderfootResourcesSpawnController>();
            UnderfootResourcesSpawnController.Initialize(sceneData);

            var spawnZonesPrefab = sceneData.GetLevelContent(LevelContentType.SpawnZones) as JSONObject;
            if (spawnZonesPrefab != null)
            {
                var spawnZones = AssetResourcesManager.InstantiateFromReference(spawnZonesPrefab.str, gameObject);
                ResourceSpawnZonesAgregator = spawnZones.GetComponent<ResourceSpawnZonesAgregator>();
                ResourceSpawnZonesAgregator.Init();

                _lifeFormsSpawnZones = spawnZones.GetComponentsInChildren<BasicLifeFormsSpawnZone>();
                foreach (var zone in _lifeFormsSpawnZones)
                {
                    zone.Init(ResourceSpawnZonesAgregator.ResourceRoot);
                }

                _fishSpawnZones = spawnZones.GetComponentsInChildren<FishSpawnZone>();
                foreach (var zone in _fishSpawnZones)
                {
                    zone.Init(ResourceSpawnZonesAgregator.ResourceRoot);
                }
            }
        }

        /// <summary>
        /// Fills the zones from the scene's save; a zone the save lacks (or every zone, in a scene
        /// never saved) spawns fresh.
        /// </summary>
        public void SetModel(SceneSaveModel sceneSaveModel)
        {
            var zonesSaveModels = sceneSaveModel != null && sceneSaveModel.SpawnZonesSaveModels != null
                ? sceneSaveModel.SpawnZonesSaveModels
                : new List<SpawnZoneSaveModel>();

            var zonesById = new Dictionary<string, SpawnZoneSaveModel>();
            foreach (var zoneSaveModel in zonesSaveModels)
            {
                zonesById[zoneSaveModel.ZoneId] = zoneSaveModel;
            }

            if (ResourceSpawnZonesAgregator != null)
            {
                ResourceSpawnZonesAgregator.SetModel(zonesSaveModels);
            }

            foreach (var zone in _lifeFormsSpawnZones)
            {
                if (zonesById.ContainsKey(zone.ZoneId))
                {
                    zone.SetModel(zonesById[zone.ZoneId]);
                }
                else
                {
                    zone.SpawnDefault();
                }
            }

            foreach (var zone in _fishSpawnZones)
            {
                if (zonesById.ContainsKey(zone.ZoneId))
                {
                    zone.SetModel(zonesById[zone.ZoneId]);
                }
                else
                {
                    zone.SpawnDefault();
                }
            }

            if (sceneSaveModel != null)
            {
                UnderfootResourcesSpawnController.RestoreFromModel(sceneSaveModel);
            }
        }

        public void AddDataToSaveModel(SceneSaveModel sceneSaveModel)
        {
            var zonesSaveModels = new List<SpawnZoneSaveModel>();
            if (ResourceSpawnZonesAgregator != null)
            {
                zonesSaveModels.AddRange(ResourceSpawnZonesAgregator.GetSaveModels());
            }

            foreach (var zone in _lifeFormsSpawnZones)
            {
                zonesSaveModels.Add(zone.GetSaveModel());
            }

            foreach (var zone in _fishSpawnZones)
            {
                zonesSaveModels.Add(zone.GetSaveModel());
            }

            sceneSaveModel.SpawnZonesSaveModels = zonesSaveModels;
            sceneSaveModel.UnderfootResourcesSpawnSaveModel = UnderfootResourcesSpawnController.GetSaveModel();
        }

        /// <summary>
        /// Ticks the cells, and through them what lies in the active ones. The underfoot spawner
        /// runs its cooldowns in its own Update.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            GameSpaceManager.ManualUpdate(deltaTime);
        }
    }
}
