using System;
using System.Collections.Generic;
using Controllers.World.Spawn;
using Controllers.ZoneSystem;
using Controllers.ZoneSystem.ZoneApi;
using Models.SaveModels.SpawnZone;
using ThirdParty.NavMeshComponents;
using UnityEngine;

namespace Controllers.World
{
    /// <summary>
    /// A creature zone: its creatures are placed at random points of its zone mesh and walk on the
    /// navigation mesh of its box. It creates the placers of its spawn list, links its
    /// ExploreAnimalsZone, which marks it explored when the player walks in, and saves and
    /// restores both.
    /// </summary>
    [RequireComponent(typeof(NavigationZoneApi))]
    public class BasicLifeFormsSpawnZone : SpawnZone, INavMeshBox
    {
        /// <summary>
        /// The box's height: the zone mesh is flat, the ground under it is not.
        /// </summary>
        private const float NavMeshBoxHeight = 50f;

        public string ZoneId;
        public List<SerializedBasicLifeFormSpawnObject> SpawnList;

        public bool ExploredByPlayer { get; set; }

        private NavigationZoneApi _zoneApi;
        private ExploreAnimalsZone _exploreZone;
        private Bounds _bounds;
        private readonly List<BasicLifeFormSpawnPlacer> _placers = new List<BasicLifeFormSpawnPlacer>();

        public override void Init(GameObject rootObject)
        {
            base.Init(rootObject);

            _zoneApi = GetComponent<NavigationZoneApi>();
            _zoneApi.Initialize();
            _zoneApi.EnableDebug = GameManager.DataManager.MainGameLogic.LevelManager.EnableDebug;

            var meshFilter = GetComponent<MeshFilter>();
            _bounds = meshFilter != null && meshFilter.sharedMesh != null
                ? meshFilter.sharedMesh.bounds
                : new Bounds(transform.position, Vector3.zero);
            _bounds.size = new Vector3(_bounds.size.x, NavMeshBoxHeight, _bounds.size.z);

            _exploreZone = GetComponentInChildren<ExploreAnimalsZone>();
            if (_exploreZone != null)
            {
                _exploreZone.Initialize(this);
            }
        }

        public Bounds GetBounds()
        {
            return _bounds;
        }

        /// <summary>
        /// A random point of the zone on the ground; false when the zone has no mesh to pick from.
        /// </summary>
        public bool GetPointInside(out Vector3 point)
        {
            point = _zoneApi.GetRandomPointVector3();
            return GetComponent<MeshFilter>() != null;
        }

        public void SpawnDefault()
        {
            foreach (var spawnObject in SpawnList)
            {
                for (int i = 0; i < spawnObject.Amount; i++)
                {
                    // Chance is a percent from 0 to 100, rolled once per unit of Amount.
                    if (UnityEngine.Random.Range(0f, 100f) <= spawnObject.Chance && GetPointInside(out var point))
                    {
                        var placer = new BasicLifeFormSpawnPlacer(RootObject);
                        placer.Position = point;
                        placer.LinkedZone = this;
                        // The model comes first: it copies the position, and the placer reads it
                        // once its cluster wakes it.
                        placer.SetDefaultModel(spawnObject.SpawnableBasicLifeForm);
                        placer.UpdateOwnerCluster();
                        _placers.Add(placer);
                    }
                }
            }
        }

        public void SetModel(SpawnZoneSaveModel saveModel)
        {
            ExploredByPlayer = saveModel.ExploredByPlayer;

            foreach (var placerSaveModel in saveModel.PlacerSaveModels)
            {
                var placer = new BasicLifeFormSpawnPlacer(RootObject);
                placer.LinkedZone = this;
                placer.SetSaveModel((LifeFormPlacerSaveModel)placerSaveModel);
                placer.UpdateOwnerCluster();
                _placers.Add(placer);
            }
        }

        /// <summary>
        /// The dead are kept too, so they stay dead.
        /// </summary>
        public SpawnZoneSaveModel GetSaveModel()
        {
            var model = new SpawnZoneSaveModel();
            model.ZoneId = ZoneId;
            model.SpawnTime = DateTime.Now;
            model.PlacersType = SpawnZoneSaveModel.LifeFormPlacers;
            model.ExploredByPlayer = ExploredByPlayer;
            foreach (var placer in _placers)
            {
                var placerSaveModel = placer.GetSaveModel();
                // The placer follows its creature; its model keeps where it was made.
                placerSaveModel.Position = placer.Position;
                model.PlacerSaveModels.Add(placerSaveModel);
            }

            return model;
        }

        public void ManualDestory()
        {
            foreach (var placer in _placers)
            {
                placer.DeactivateObject();
                placer.RemoveFromOwnerCluster();
            }
        }
    }
}
