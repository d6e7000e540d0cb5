/*
 * Splits the map into 100-unit square clusters keyed by their centres and keeps only the ones
 * around the player active. Initialize builds the grid from the scene's map bounds, gives each
 * terrain tree to its cluster and deactivates every cluster. After that, ManualUpdate checks every
 * three seconds whether the player has left their cluster. If so, it activates the 3x3 or 5x5
 * block around the new cluster and deactivates the rest. Each frame every active cluster updates
 * its objects, and the same active list feeds GetVisibleTrees.
 */
using System.Collections.Generic;
using Controllers.GameScenesManagement;
using Controllers.World.Locations;
using UI.UiHelpScripts;
using UnityEngine;

namespace Controllers.World.SpacePartitioning
{
    public class GameSpaceManager : MonoBehaviour
    {
        public const int CLUSTER_SIZE = 100;
        public const int CLUSTER_SIZE_HALF = CLUSTER_SIZE / 2;
        
        private GameManager _gameManager;
        private Characters.PlayerControllers.PlayerViewController _player;
        private bool _initialized;
        
        private List<GameSpaceCluster> _gameSpaceClusters;
        /// <summary>
        /// Clusters that are active now, kept in step with each cluster's IsActive by
        /// EnableClusterForced and DisableClusterForced.
        /// </summary>
        private List<GameSpaceCluster> _gameSpaceClustersActive;
        /// <summary>
        /// Scratch list that CheckNearPlayerClusters reuses to collect the clusters leaving the
        /// neighbourhood.
        /// </summary>
        private List<GameSpaceCluster> _gameSpaceClustersToDisable;
        /// <summary>
        /// Maps each cluster centre to its cluster; FastClusterSearch builds keys that match these
        /// centres.
        /// </summary>
        private Dictionary<IntVector2, GameSpaceCluster> _clustersByPos;
        
        private float _updateTimer;
        private GameSpaceCluster _currentPlayerCluster;
        /// <summary>
        /// Neighbourhood radius in clusters: 1 gives a 3x3 block and 2 gives a 5x5 block.
        /// </summary>
        private int _stepCount = 1;

        public void Initialize(GameSceneData sceneData)
        {
            _gameManager = GameManager.Instance;
            _player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;

            _gameSpaceClusters = new List<GameSpaceCluster>();
            _gameSpaceClustersActive = new List<GameSpaceCluster>();
            _gameSpaceClustersToDisable = new List<GameSpaceCluster>();
            _clustersByPos = new Dictionary<IntVector2, GameSpaceCluster>();
            
            // Clusters must exist before trees can be assigned; RefreshClustersState then
            // deactivates every cluster, because none is active yet.
            GenerateClusters((Rect)sceneData.GetLevelContent(LevelContentType.MapBounds));
            RefreshTrees();
            RefreshClustersState();
            
            _initialized = true;
        }

        public void ManualUpdate(float timeDelta)
        {
            if (!_initialized || _player == null)
                return;

            var debugMode = _gameManager.DataManager.MainGameLogic.LevelManager.EnableDebug;
            
            _updateTimer -= timeDelta;
            // _updateTimer starts at 0, so the first update after Initialize looks up the player's
            // cluster at once.
            if (_updateTimer <= 0)
            {
                _updateTimer = 3.0f;
                if (CheckPlayerCluster())
                {
                    CheckNearPlayerClusters();    
                }
            }

            for (int i = 0, count = _gameSpaceClustersActive.Count; i < count; i++)
            {
                _gameSpaceClustersActive[i].ManualUpdate(timeDelta, debugMode);
            }
        }

        //Temporary search player cluster method
        private bool CheckPlayerCluster()
        {
            // Returns true only when the player has left the stored cluster (or none is stored)
            // and a new one is found; outside the grid the stored cluster becomes null and the
            // search runs again at every check.
            if (_currentPlayerCluster == null || !_currentPlayerCluster.IsPointInside(_player.CachedTransform.position))
            {
                _currentPlayerCluster = FastClusterSearch(_player.CachedTransform.position);
                if (_currentPlayerCluster != null)
                {
                    SetClusterActive(_currentPlayerCluster);
                    return true;
                }
            }

            return false;
        }

        private void CheckNearPlayerClusters()
        {
            var pos = new IntVector2();
            _gameSpaceClustersToDisable.Clear();
            // Every active cluster starts as a candidate for disabling and is struck off the list
            // if it falls inside the neighbourhood.
            _gameSpaceClustersToDisable.AddRange(_gameSpaceClustersActive);
            
            //Check near clusters (3x3)
            for (int x = -_stepCount; x <= _stepCount; x++)
            {
                for (int y = -_stepCount; y <= _stepCount; y++)
                {
                    // Neighbours are found by stepping CLUSTER_SIZE from the centre, which matches
                    // the keys GenerateClusters made; positions past the grid's edge have no key
                    // and are skipped.
                    pos.x = _currentPlayerCluster.Position.x + x * CLUSTER_SIZE;
                    pos.y = _currentPlayerCluster.Position.y + y * CLUSTER_SIZE;

                    if (_clustersByPos.TryGetValue(pos, out var cluster))
                    {
                        if (_gameSpaceClustersToDisable.Contains(cluster))
                        {
                            _gameSpaceClustersToDisable.Remove(cluster);
                        }
                        
                        if (!_gameSpaceClustersActive.Contains(cluster))
                        {
                            _gameSpaceClustersActive.Add(cluster);
                        }
                    }
                }
            }

            //Disable old clusters
            foreach (var cluster in _gameSpaceClustersToDisable)
            {
                SetClusterDisabled(cluster);
            }
            
            //Refresh new clusters state
            foreach (var cluster in _gameSpaceClustersActive)
            {
                // Only newly added clusters still have IsActive false, so only they are activated
                // here; the list does not change during this loop because each cluster is already
                // in it.
                SetClusterActive(cluster);
            }
        }

        public GameSpaceCluster FastClusterSearch(Vector3 posInGameWorld)
        {
            // Rounds toward zero to a multiple of CLUSTER_SIZE, then moves half a cluster away
            // from zero. For example, x 237 gives 237 - 37 + 50 = 250 and x -237 gives -237 + 37 -
            // 50 = -250, because C# % keeps the dividend's sign; 0 gives 50, because Mathf.Sign(0)
            // is 1.
            var x = posInGameWorld.x - posInGameWorld.x % CLUSTER_SIZE + CLUSTER_SIZE_HALF * Mathf.Sign(posInGameWorld.x);
            var y = posInGameWorld.z - posInGameWorld.z % CLUSTER_SIZE + CLUSTER_SIZE_HALF * Mathf.Sign(posInGameWorld.z);

            var pos = new IntVector2((int)x, (int)y);

            if (_clustersByPos.ContainsKey(pos))
            {
                return _clustersByPos[pos];
            }

            return null;
        }
        
        /// <summary>
        /// After clamping, settings above 0.5 choose radius 2 and any other value chooses radius 1.
        /// </summary>
        public void SetDrawDistanceSetting(float setting)
        {
            //Min setting - show only near placers from clusters (create only 3x3 zones)
            //Max setting - show everything (create 5x5 or more zones)
            _stepCount = Mathf.Clamp01(setting) > 0.5 ? 2 : 1;

            // The neighbourhood is rebuilt at once when the player's cluster is already known.
            if (_currentPlayerCluster != null)
            {
                CheckNearPlayerClusters();
            }
        }

        //Create and initialize clusters across the bounds
        private void GenerateClusters(Rect mapBounds)
        {
            //CLUSTER_SIZE * 2 - That means only even numbers are possible
            var tempWidth = mapBounds.width / CLUSTER_SIZE;
            // Rounds the cluster count down to an even number: a width of 1150 gives 11.5, minus
            // 1.5, so 10 columns.
            tempWidth -= tempWidth % 2;
            
            var tempHeight = mapBounds.height / CLUSTER_SIZE;
            tempHeight -= tempHeight % 2;
            
            //According to the previous step the map size is divided to a specific even number,
            //but the remainder of division must be added to the map coordinates
            var xMapCoord = mapBounds.x - (tempWidth / 2) * CLUSTER_SIZE + CLUSTER_SIZE_HALF;
            // mapBounds.x and y are treated as the grid's centre: with x 0 and 10 columns, the
            // first centre is 0 - 500 + 50 = -450 and the last is 450, the values
            // FastClusterSearch produces.
            var yMapCoord = mapBounds.y - (tempHeight / 2) * CLUSTER_SIZE + CLUSTER_SIZE_HALF;
            
            for (var i = 0; i < tempWidth; i++)
            {
                for (var j = 0; j < tempHeight; j++)
                {
                    var cluster = new GameSpaceCluster();
                    cluster.Position = new IntVector2((int)(xMapCoord + CLUSTER_SIZE * i), 
                        (int)(yMapCoord + CLUSTER_SIZE * j));
                    
                    cluster.Size = CLUSTER_SIZE;
                    
                    _gameSpaceClusters.Add(cluster);
                    // Keys are truncated to int; they match FastClusterSearch only when the
                    // centres fall on odd multiples of 50.
                    _clustersByPos[cluster.Position] = cluster;
                }
            }
        }
        
        //Assign terrain trees to clusters
        private void RefreshTrees()
        {
            var treeInstances = Terrain.activeTerrain.terrainData.treeInstances;
            var terrainPos = Terrain.activeTerrain.transform.position;
            var terrainSize = Terrain.activeTerrain.terrainData.size;

            for (int i = 0; i < treeInstances.Length; i++)
            {
                var tree = treeInstances[i];
                // Tree positions are stored as 0..1 fractions of the terrain, so scaling by its
                // size and adding its origin gives world coordinates.
                var pos = Vector3.Scale(terrainSize, tree.position) + terrainPos;

                var cluster = FastClusterSearch(pos);
                if (cluster != null)
                {
                    var t = new BasicTreeData(pos, tree.heightScale, i);
                    cluster.AddTree(t);
                }
                else //WEIRD METHOD!!!
                {
                    // When the key lookup misses, every cluster is tested with IsPointInside; a
                    // tree inside none of them is not stored.
                    foreach (var cls in _gameSpaceClusters)
                    {
                        if (cls.IsPointInside(pos))
                        {
                            var t = new BasicTreeData(pos, tree.heightScale, i);
                            cls.AddTree(t);
                            break;
                        }
                    }
                }
            }
        }

        //Only init
        public void RefreshClustersState()
        {
            foreach (var cluster in _gameSpaceClusters)
            {
                if (cluster.IsActive)
                {
                    EnableClusterForced(cluster);
                }
                else
                {
                    DisableClusterForced(cluster);
                }
            }
        }

        /// <summary>
        /// Returns the live internal list, not a copy.
        /// </summary>
        public List<GameSpaceCluster> GetActiveClusters()
        {
            return _gameSpaceClustersActive;
        }
        
        /// <summary>
        /// Does nothing for a cluster that is already active; the Forced methods below always call
        /// Activate or Deactivate and keep the active list in step.
        /// </summary>
        public void SetClusterActive(GameSpaceCluster cluster)
        {
            if (!cluster.IsActive)
            {
                EnableClusterForced(cluster);
            }
        }
        
        public void SetClusterDisabled(GameSpaceCluster cluster)
        {
            if (cluster.IsActive)
            {
                DisableClusterForced(cluster);
            }
        }
        
        private void EnableClusterForced(GameSpaceCluster cluster)
        {
            if (!_gameSpaceClustersActive.Contains(cluster))
            {
                _gameSpaceClustersActive.Add(cluster);
            }

            cluster.Activate();
        }

        private void DisableClusterForced(GameSpaceCluster cluster)
        {
            if (_gameSpaceClustersActive.Contains(cluster))
            {
                _gameSpaceClustersActive.Remove(cluster);
            }

            cluster.Deactivate();
        }

        /// <summary>
        /// Builds a new list on each call from the trees of the clusters that are active now.
        /// </summary>
        public List<Vector3> GetVisibleTrees()
        {
            var trees = new List<Vector3>();
            foreach (var cluster in _gameSpaceClustersActive)
            {
                foreach (var tree in cluster.TreesInstances)
                {
                    trees.Add(tree.Position);
                }
            }

            return trees;
        }
    }
}
