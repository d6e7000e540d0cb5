/*
 * Scatters item loot boxes along a narrow height band of the active terrain. Initialize creates an
 * empty root object and samples the terrain on a grid every 4 units. It keeps points whose height
 * is between 5 and 5.2 and where a short downward ray hits a terrain collider. SpawnCoastItems
 * draws a random count and picks points without repeats from a copy of that list, so the stored
 * points stay whole for later calls. ManualDestory removes the root, with every item under it, and
 * then the controller.
 */
using System.Collections.Generic;
using Controllers.GameScenesManagement;
using Controllers.World.Loot;
using Models;
using Models.Items;
using UnityEngine;
using FactoryManager = Models.FactoryManager;

namespace Controllers.World.Spawn
{
    public class CoastItemSpawnController : MonoBehaviour
    {
        public GameObject ItemsRoot { get; private set; }

        /// <summary>
        /// Bounds of the height band, checked inclusively against sampled terrain height.
        /// </summary>
        private const float _minHeight = 5f;
        private const float _maxHeight = 5.2f;

        private readonly List<Vector3> _spawnPoints = new List<Vector3>();

        public void Initialize(GameSceneData levelData)
        {
            CreateCoastItemsRootObject();
            FindCoastSpawnPoints();
        }
        
        public void SpawnCoastItems(string templateName, int min, int max)
        {
            // Points are removed from this copy as they are used, so no two items share a point
            // and _spawnPoints stays full.
            var spawnPoints = new List<Vector3>(_spawnPoints);
            
            // The integer Range excludes its upper bound, so the +1 makes max reachable; min 2 and
            // max 4 give 2, 3 or 4.
            var spawnCount = UnityEngine.Random.Range(min, max + 1);
            
            var itemTemplate = FactoryManager.ItemBasePool.GetItem(templateName);
            for(int i = 0; i < spawnCount; i++)
            {
                // If there are fewer points than spawnCount, spawning stops early.
                if (spawnPoints.Count == 0)
                    break;

                var choosenPointIndex = UnityEngine.Random.Range(0, spawnPoints.Count);
            
                var hitRay = new Ray(spawnPoints[choosenPointIndex] + Vector3.up, Vector3.down);
                RaycastHit hit;
                
                // The ray starts 1 unit above the point and reaches 3 units down; on a miss no
                // item is placed, but the point is still removed and the loop step is used up.
                if(Physics.Raycast(hitRay, out hit, 3f))
                {
                    var resource = AssetResourcesManager.InstantiateFromReference(itemTemplate.PrefabsProperties.Prefab, ItemsRoot)
                        .GetComponent<CoastLootBox>();

                    resource.Initialize(itemTemplate);
				
                    resource.transform.position = spawnPoints[choosenPointIndex];
                    // Integer Range gives a yaw from -180 to 179 degrees.
                    resource.transform.localRotation = Quaternion.AngleAxis(Random.Range(-180, 180), Vector3.up);
                    // Then the turned item is tilted to the ground normal, keeping its yaw.
                    resource.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal) * resource.transform.rotation;
                }
                spawnPoints.RemoveAt(choosenPointIndex);
			
						
            }
        }

        public void ManualDestory()
        {
            if(ItemsRoot != null) 
                Destroy(ItemsRoot);

            Destroy(gameObject);
        }
        
        
        
////////////////
        private void FindCoastSpawnPoints()
        {
            _spawnPoints.Clear();

            var terrain = Terrain.activeTerrain;
            // Number of grid steps per axis at 4 units each; a terrain 1000 wide gives 250 steps,
            // so 62,500 samples.
            var stepCount = terrain.terrainData.size.x / 4;
		
            // Negated half width from the terrain data's bounds; it is the start value for both x
            // and z.
            var botLeftPos = -terrain.terrainData.bounds.extents.x;
			
            for(int i = 0; i < stepCount; i++)
            {
                for (int j = 0; j < stepCount; j++)
                {
                    var posTest = new Vector3(botLeftPos + i*4, 0, botLeftPos + j*4);
                    posTest = new Vector3(posTest.x, terrain.SampleHeight(posTest), posTest.z);

                    if (posTest.y >= _minHeight && posTest.y <= _maxHeight && CanSpawnInPoint(posTest))
                    {
                        _spawnPoints.Add(posTest);
                    }
                }
            }
        }
        private bool CanSpawnInPoint(Vector3 position)
        {
            var hitRay = new Ray(position + Vector3.up, Vector3.down);
            RaycastHit hit;
		
            // A point is kept only if the first collider within 3 units below it is a
            // TerrainCollider, so points covered by other colliders are rejected.
            if(Physics.Raycast(hitRay, out hit, 3f))
            {
                var terrainObject = hit.collider.gameObject.GetComponent<TerrainCollider>();
                if (terrainObject != null)
                {
                    return true;
                }
            }
		
            return false;
        }


        private void CreateCoastItemsRootObject()
        {
            ItemsRoot = AssetResourcesManager.CreateEmptyGameObject("CoastItemsRoot");
        }   
    }
}
