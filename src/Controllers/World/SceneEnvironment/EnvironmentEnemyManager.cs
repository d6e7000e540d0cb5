/*
 * Spawns enemies for the environment director by placing spawn placers on terrain ahead of the
 * player and tracking them until they report themselves disabled. SpawnEnemy starts a coroutine
 * that tries, for each enemy, to find a terrain point over up to ten frames. Each placer is
 * parented under a shared root object, hooked to OnPlacerDisable and registered with its owner
 * cluster. ManualDestroy unhooks the tracked placers, takes them out of their clusters and
 * destroys the root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.World.Spawn;
using UnityEngine;

namespace Controllers.World.SceneEnvironment
{
    public class EnvironmentEnemyManager : MonoBehaviour
    {
        private PlayerViewController _player;
        private GameObject _rootObject;
        
        /// <summary>
        /// Placers still alive; SpawnEnemy refuses new requests at three, and OnDisablePlacer
        /// removes entries.
        /// </summary>
        private readonly List<BasicLifeFormSpawnPlacer> _currentPlacers = new List<BasicLifeFormSpawnPlacer>();
        
        public void Initialize()
        {
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            CreateEnvironmentEnemyRoot();
        }

        public void ManualDestroy()
        {
            foreach (var placer in _currentPlacers)
            {
                if (placer != null)
                {
                    placer.OnPlacerDisable -= OnDisablePlacer;
                    placer.RemoveFromOwnerCluster();
                }
            }
            
            Destroy(_rootObject);
        }

        public void SpawnEnemy(BasicLifeFormType type, int count)
        {
            // With three placers already tracked, the request is dropped.
            if (_currentPlacers.Count >= 3)
                return;
            
            StartCoroutine(FindPointAndSpawnEnemyCoroutine(type, count));
        }

        /// <summary>
        /// Called by a placer when it is disabled; stops tracking it, unhooks this handler and
        /// takes it out of its owner cluster.
        /// </summary>
        private void OnDisablePlacer(BasicLifeFormSpawnPlacer placer)
        {
            if (_currentPlacers.Contains(placer))
            {
                _currentPlacers.Remove(placer); 
            }
            
            placer.OnPlacerDisable -= OnDisablePlacer;
            placer.RemoveFromOwnerCluster();
        }
        
        private void CreateEnvironmentEnemyRoot()
        {
            _rootObject = AssetResourcesManager.CreateEmptyGameObject("EnvironmentEnemyRoot");
        }
        
        private IEnumerator FindPointAndSpawnEnemyCoroutine(BasicLifeFormType type, int count)
        {
            for (int j = 0; j < count; j++)
            {
                // Up to ten attempts per enemy, one per frame; if all of them fail, that enemy is
                // not spawned and the loop moves on to the next.
                for (int i = 0; i < 10; i++)
                {
                    if (FindPointAroundPlayer(out var point))
                    {
                        var placer = new BasicLifeFormSpawnPlacer(_rootObject);
                        placer.OnPlacerDisable += OnDisablePlacer;
                        placer.SetDefaultModel(type);
                        placer.Position = point;
                        placer.UpdateOwnerCluster();
                        
                        _currentPlacers.Add(placer);
                        
                        break;
                    }
                    yield return new WaitForEndOfFrame();
                }
                yield return new WaitForEndOfFrame();
            }
        }
        
        /// <summary>
        /// Picks a point 50 to 149 units away, up to 30 degrees either side of the player's facing,
        /// then drops it onto the terrain. If the terrain there is higher than the point, the point
        /// is lifted to 10 units above it: a player at height 20 over ground at 35 gives a start of
        /// 45 and a 45-unit downward ray that hits the terrain at 35. A hit on anything other than
        /// a TerrainCollider fails.
        /// </summary>
        private bool FindPointAroundPlayer(out Vector3 point)
        {
            point = Vector3.zero;

            var minDistFromUser = 50;
            var maxDist = 150;
            var maxDegreeDeviation = 30f;
            
            Vector3 forward = _player.CachedTransform.forward;
            
            float degree = UnityEngine.Random.Range(-maxDegreeDeviation, maxDegreeDeviation);
            var point1 = (_player.CachedTransform.position)             // starting point
                         + Quaternion.AngleAxis(degree, Vector3.up) * forward   // direction
                         * UnityEngine.Random.Range(minDistFromUser, maxDist);                // distance

            float h = Terrain.activeTerrain.SampleHeight(point1);
            if (h > point1.y)
                point1.y = Terrain.activeTerrain.SampleHeight(point1) + 10;
            
            if (Physics.Raycast(new Ray(point1, Vector3.down), out var hit, point1.y))
            {
                if (hit.collider.gameObject.GetComponent<TerrainCollider>() != null)
                {
                    point = hit.point;
                    return true;
                }
            }

            return false;
        }
    }
}
