using System;
using System.Collections.Generic;
using Controllers.World.Spawn;
using Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Controllers.World.Underwater
{
    /// <summary>
    /// A box of water, Size around the zone's position, that holds FishCount fish. It creates their
    /// placers at random points inside it, and saves and restores whether each is dead and where
    /// it swam to.
    /// </summary>
    public class FishSpawnZone : SpawnZone
    {
        public string ZoneId;
        public int FishCount;
        public Vector3 Size;

        private readonly List<FishSpawnPlacer> _placers = new List<FishSpawnPlacer>();

        public void SpawnDefault()
        {
            for (int i = 0; i < FishCount; i++)
            {
                var placer = new FishSpawnPlacer();
                placer.Position = GetRandomPoint();
                placer.SpawnZone = this;
                placer.RootObject = RootObject;
                // The save model comes first: it copies the position.
                placer.InitSaveModel();
                placer.UpdateOwnerCluster();
                _placers.Add(placer);
            }
        }

        public void SetModel(SpawnZoneSaveModel saveModel)
        {
            foreach (var placerSaveModel in saveModel.PlacerSaveModels)
            {
                var placer = new FishSpawnPlacer(placerSaveModel);
                placer.SpawnZone = this;
                placer.RootObject = RootObject;
                placer.UpdateOwnerCluster();
                _placers.Add(placer);
            }
        }

        public SpawnZoneSaveModel GetSaveModel()
        {
            var model = new SpawnZoneSaveModel();
            model.ZoneId = ZoneId;
            model.SpawnTime = DateTime.Now;
            model.PlacersType = SpawnZoneSaveModel.LifeFormPlacers;
            foreach (var placer in _placers)
            {
                var placerSaveModel = placer.GetSaveModel();
                // The placer's model keeps where it was made; the fish may have swum since.
                placerSaveModel.Position = placer.Position;
                model.PlacerSaveModels.Add(placerSaveModel);
            }

            return model;
        }

        /// <summary>
        /// A random point inside the zone's box.
        /// </summary>
        public Vector3 GetRandomPoint()
        {
            return transform.position + new Vector3(
                UnityEngine.Random.Range(-Size.x / 2, Size.x / 2),
                UnityEngine.Random.Range(-Size.y / 2, Size.y / 2),
                UnityEngine.Random.Range(-Size.z / 2, Size.z / 2));
        }

        public void ManualDestory()
        {
            foreach (var placer in _placers)
            {
                placer.DeactivateObject();
            }
        }
    }
}
