/*
 * Finds every resource-producer zone and world-item zone among this object's children and passes
 * save, load and spawn calls on to each of them. Init must run first: it creates the shared
 * ResourceRoot, hands it to each zone's Init, and fills both lists that the other methods loop
 * over. SetModel matches saved entries to zones by ZoneId. A zone whose id is found is restored,
 * and one whose id is missing spawns fresh defaults.
 */
using System.Collections.Generic;
using Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Controllers.World.Spawn
{
    public class ResourceSpawnZonesAgregator : MonoBehaviour
    {
        [HideInInspector]
        public List<ResourceProducersSpawnZone> ResourceSpawnZones;
        
        [HideInInspector]
        public List<WorldItemsSpawnZone> WorldItemsSpawnZones;

        public GameObject ResourceRoot { get; private set; }


////////////
        public void Init()
        {
            CreateResourceRootObject();
            
            // ResourceProducerGlobalSpawnZone derives from ResourceProducersSpawnZone, so global
            // zones are collected here too.
            ResourceSpawnZones = new List<ResourceProducersSpawnZone>(GetComponentsInChildren<ResourceProducersSpawnZone>());

            foreach (var z in ResourceSpawnZones)
            {
                z.Init(ResourceRoot);
            }
	  
            WorldItemsSpawnZones = new List<WorldItemsSpawnZone>(GetComponentsInChildren<WorldItemsSpawnZone>());

            foreach (var z in WorldItemsSpawnZones)
            {
                z.Init(ResourceRoot);
            }
        }
        
        public void SpawnDefault()
        {
            foreach (var rpsz in ResourceSpawnZones)
            {
                rpsz.SpawnDefault();
            }
            
            foreach (var wisz in WorldItemsSpawnZones)
            {
                wisz.SpawnDefault();
            }
        }

        public void SetModel(List<SpawnZoneSaveModel> data)
        {
            var mapData = new Dictionary<string, SpawnZoneSaveModel>();
            foreach (var saveModel in data)
            {
                // When two entries share an id, the later one wins; both zone kinds look up the
                // same map.
                mapData[saveModel.ZoneId] = saveModel;
            }
            
            foreach (var rpsz in ResourceSpawnZones)
            {
                if (mapData.ContainsKey(rpsz.ZoneId))
                {
                    rpsz.SetModel(mapData[rpsz.ZoneId]);
                }
                else
                {
                    rpsz.SpawnDefault();
                }
            }
            
            foreach (var wisz in WorldItemsSpawnZones)
            {
                if (mapData.ContainsKey(wisz.ZoneId))
                {
                    wisz.SetModel(mapData[wisz.ZoneId]);
                }
                else
                {
                    wisz.SpawnDefault();
                }
            }
        }

        /// <summary>
        /// Resource zone entries come first and item zone entries after; SetModel does not rely on
        /// this order because it looks zones up by id.
        /// </summary>
        public List<SpawnZoneSaveModel> GetSaveModels()
        {
            List<SpawnZoneSaveModel> save = new List<SpawnZoneSaveModel>();
            foreach (var rpsz in ResourceSpawnZones)
            {
                save.Add(rpsz.GetSaveModel());
            }
            
            foreach (var wisz in WorldItemsSpawnZones)
            {
                save.Add(wisz.GetSaveModel());
            }
            
            return save;
        }
        
        public void ManualDestory()
        {
            // Destroying the root also removes every spawned object placed under it.
            if(ResourceRoot != null) 
                Destroy(ResourceRoot);
	 
            Destroy(gameObject);
        }
        
        
////////////
        private void CreateResourceRootObject()
        {
            ResourceRoot = AssetResourcesManager.CreateEmptyGameObject("ResourceRoot");
        }
    }
}
