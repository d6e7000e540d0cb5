/*
 * Owns the resource producer placers of one zone and their respawn cycle. SpawnDefault records the
 * spawn time, and SpawnObjects rolls each SpawnList entry Amount times against its Chance, placing
 * each success at a random point of the triangulated zone. SetModel restores placers from a save,
 * unless CooldownHours have passed since the saved spawn time; in that case the zone spawns again
 * from scratch. GetSaveModel writes only placers that are not empty, so spent producers are absent
 * after a reload until the cooldown respawns the zone.
 */
using System;
using System.Collections.Generic;
using Controllers.ZoneSystem.ZoneApi;
using Models;
using Models.SaveModels.SpawnZone;
using UnityEngine;
using FactoryManager = Models.FactoryManager;

namespace Controllers.World.Spawn
{
    [RequireComponent(typeof(TriangulateZoneApi))]
    public class ResourceProducersSpawnZone : SpawnZone
    {
        public string ZoneId;
        public float CooldownHours;
        public  List<SerializedResourceProducerSpawnType> SpawnList;

        private DateTime _spawnTime;
        private TriangulateZoneApi _zoneApi;
        
        protected readonly List<ResourceProducerWorldPlacer> Placers = new List<ResourceProducerWorldPlacer>();
        
        
////////////
        public override void Init(GameObject rootObject)
        {
            base.Init(rootObject);

            // SpawnObjects reads _zoneApi, so Init must come before SpawnDefault or SetModel.
            _zoneApi = GetComponent<TriangulateZoneApi>();
        }

        
        
        public void SpawnDefault()
        {
            _spawnTime = DateTime.Now;
            SpawnObjects();
        }

        public void SetModel(SpawnZoneSaveModel saveModel)
        {
            var timeEleapsed = DateTime.Now.Subtract(saveModel.SpawnTime);
            // Hours are turned into milliseconds; 12 hours gives 43,200,000, and an elapsed time
            // exactly equal to that counts as expired.
            if (timeEleapsed.TotalMilliseconds >= (CooldownHours * 3600000f))
            {
                SpawnDefault();
                return;
            }
            
            // The saved time is kept, so the cooldown runs from the original spawn and not from
            // this load.
            _spawnTime = saveModel.SpawnTime;
            
            foreach (var placerSaveModel in saveModel.PlacerSaveModels)
            {
                // The constructor fills the placer from the saved model, so InitSaveModel is not
                // called here.
                var placer = new ResourceProducerWorldPlacer(placerSaveModel);
                placer.RootObject = RootObject;
                placer.UpdateOwnerCluster();
                Placers.Add(placer);
            }
        }

        public SpawnZoneSaveModel GetSaveModel()
        {
            var model = new SpawnZoneSaveModel();
            model.SpawnTime = _spawnTime;
            model.ZoneId = ZoneId;
            model.PlacersType = SpawnZoneSaveModel.ResourcePlacers;
            model.PlacerSaveModels = new List<PlacerBaseSaveModel>();
            foreach (var placer in Placers)
            {
                // Empty placers are left out of the save.
                if(placer.IsEmpty)
                    continue;
                
                model.PlacerSaveModels.Add(placer.GetSaveModel());
            }
            
            return model;
        }
        
        public void ManualDestory()
        {
            if (Placers != null)
            {
                foreach (var placer in Placers)
                {
                    if (placer != null)
                    {
                        // Saves each spawned producer's products and returns the producer to the
                        // pool.
                        placer.DeactivateObject();
                    }
                }
            }
        }
        
        
////////////
        protected override void SpawnObjects()
        {
            foreach (var producerType in SpawnList)
            {
                for (int i = 0; i < producerType.Amount; i++)
                {
                    if (UnityEngine.Random.Range(0.0f, 100.0f) <= producerType.Chance)
                    {
                        var placer = new ResourceProducerWorldPlacer();

                        // A random point inside the triangulated zone.
                        var point = _zoneApi.GetRandomPointVector3();
                        
                        placer.Position = point;
                        placer.ProducerType = FactoryManager.ResourceProducerTemplatesPool.GetNameString(producerType.ResourceProducerPlacerType);
                        placer.RootObject = RootObject;
                        
                        placer.InitSaveModel();
                        
                        placer.UpdateOwnerCluster();

                        Placers.Add(placer);
                    }
                }
            }
        }
    }
}
