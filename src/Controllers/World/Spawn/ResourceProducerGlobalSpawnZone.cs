/*
 * Spreads resource producers over the whole active terrain instead of the zone's triangulated
 * area. For each spawn entry it rolls Amount times against Chance. For each successful roll it
 * keeps drawing random terrain positions until a ray cast down from 50 units above hits the
 * terrain collider first. It then sets up a placer at that position, registers it in its cluster
 * and adds it to Placers.
 */
using UI.UiHelpScripts;
using UnityEngine;
using FactoryManager = Models.FactoryManager;

namespace Controllers.World.Spawn
{
    public class ResourceProducerGlobalSpawnZone : ResourceProducersSpawnZone
    {
        private Vector3 _spawnPos;
        
        protected override void SpawnObjects()
        {
            var terrainCollider = Terrain.activeTerrain.GetComponent<Collider>();
            
            foreach (var producerType in SpawnList)
            {
                for (int i = 0; i < producerType.Amount; i++)
                {

                    // Chance is a percent; a Chance of 25 lets each roll pass about a quarter of
                    // the time.
                    if (Random.Range(0.0f, 100.0f) <= producerType.Chance)
                    {
                        var placer = new ResourceProducerWorldPlacer();
                        _spawnPos = GameHelper.GetRandomPosition(Terrain.activeTerrain);
                        RaycastHit hit = new RaycastHit();
                        // A new RaycastHit has no collider, so the loop always runs at least once.
                        while (hit.collider != terrainCollider)
                        {
                            if (Physics.Raycast(new Ray(_spawnPos + Vector3.up*50f, Vector3.down), out hit))
                            {
                                if (hit.collider == terrainCollider)
                                {
                                    placer.Position = _spawnPos;
                                    placer.ProducerType = FactoryManager.ResourceProducerTemplatesPool.GetNameString(producerType.ResourceProducerPlacerType);
                                    placer.RootObject = RootObject;
                                    placer.InitSaveModel();

                                    placer.UpdateOwnerCluster();

                                    Placers.Add(placer);
                                    break;
                                }
				
                                // The first hit was something other than the terrain, such as an
                                // object standing on it, so a new random position is tried.
                                _spawnPos = GameHelper.GetRandomPosition(Terrain.activeTerrain);    
                            }
                        }
                    }
                }
            }
        }
    }
}
