/*
 * Keeps one fish's spawn slot in public fields plus a save model. The save model comes either from
 * a loaded save passed to the constructor or from InitSaveModel with fixed values. The placer
 * joins the spatial cluster that contains its Position. An active cluster gives it a fish popped
 * from the pool under "fish_prefab" (or one of two new prefabs); an inactive cluster pushes the
 * fish back and records whether it died. While a fish is out, ManualUpdate drives it and every
 * five seconds copies its position into Position and rechecks the cluster.
 */
using System;
using Controllers.World.SpacePartitioning;
using Controllers.World.Underwater;
using Models;
using Models.SaveModels.SpawnZone;
using UI.UiHelpScripts;
using UnityEngine;

namespace Controllers.World.Spawn
{
    public class FishSpawnPlacer : IClusterObject
    {
        public GameSpaceCluster OwnerCluster;
        
        public FishSpawnZone SpawnZone;
        public Vector3 Position;
        public bool IsKilled;
        public bool IsEnabled;

        public GameObject RootObject;
        
        private LifeFormPlacerSaveModel _saveModel;
        private FishController _spawnedController;
        
        private float _timer = 5;

        
        /// <summary>
        /// A null model or one of another type leaves _saveModel null, and then InitSaveModel must
        /// run before GetSaveModel.
        /// </summary>
        public FishSpawnPlacer(PlacerBaseSaveModel saveModel = null)
        {
            _saveModel = saveModel as LifeFormPlacerSaveModel;
            
            if (_saveModel != null)
            {
                IsKilled = _saveModel.PlacerEmpty;
                Position = _saveModel.Position;
            }
            
        }

        public void InitSaveModel()
        {
            _saveModel = new LifeFormPlacerSaveModel();

            _saveModel.PlacerEmpty = false;
            _saveModel.Position = Position;
            // Fixed values; the health stored here is not read anywhere in this class.
            _saveModel.Health = 8;
            _saveModel.ObjectName = "Fish";
        }

        public LifeFormPlacerSaveModel GetSaveModel()
        {
            if (_spawnedController != null)
            {
                // When a fish is out, its death state is taken from the live fish; otherwise
                // IsKilled keeps what was last recorded.
                IsKilled = _spawnedController.IsDead;
            }
            
            _saveModel.PlacerEmpty = IsKilled;
            return _saveModel;
        }

        public void ActivateObject()
        {
            // Without a SpawnZone no fish spawns, even in an active cluster.
            if(SpawnZone == null || IsKilled)
                return;
            
            _spawnedController = GetFish();
            _spawnedController.SpawnZone = SpawnZone;
            _spawnedController.SetPosition(Position);
            _spawnedController.CachedTransform.parent = RootObject.transform;
            // Gives the fish a link back to this placer.
            _spawnedController.CurrentSpawnPlacer = this;
        }
        
        public void DeactivateObject()
        {
            if (_spawnedController != null)
            {
                IsKilled = _spawnedController.IsDead;
                
                // Both prefab variants go back under "fish_prefab", the key GetFish pops from, so
                // the pool holds a mix of the two.
                PushToPull("fish_prefab", _spawnedController);
                _spawnedController = null;
            }
        }
        public void ManualUpdate(float timeDelta)
        {
            if (_spawnedController != null)
            { 
                _spawnedController.ManualUpdate(timeDelta);
                
                _timer -= timeDelta;
                if(_timer < 0) 
                {
                    // Copies the fish's live position so the cluster check uses where it swam to.
                    Position = _spawnedController.CachedTransform.position;
                    UpdateOwnerCluster();
                    _timer = 5;
                }
                
            }
        }
        
        public Vector3 GetPosition() { return Position; }

        
        public void UpdateOwnerCluster()
        {
            if (OwnerCluster == null || !OwnerCluster.IsPointInside(Position))
            {
                if (OwnerCluster != null)
                    OwnerCluster.RemoveClusterObject(this);

                OwnerCluster = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.FastClusterSearch(Position);
                OwnerCluster.AddClusterObject(this);
                
                
                if (!OwnerCluster.IsActive)
                {
                    DeactivateObject();
                }
                else
                {
                    if(_spawnedController == null)
                        ActivateObject();
                }                
            }                
        }


        /// <summary>
        /// True only while a fish is spawned and reports IsJustMoving.
        /// </summary>
        public bool IsFishAliveAndFree()
        {
            return _spawnedController != null && _spawnedController.IsJustMoving();
        }


        public FishController GetSpawnedFishController()
        {
            return _spawnedController;
        }
        
        private FishController GetFish()
        {
            FishController res = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop("fish_prefab") as FishController;
            
            if (res == null)
            {
                // Integer Range gives 0 to 99, and 51 of those 100 values are <= 50, so
                // "fish_2_prefab" is picked a little more often; only new fish are initialized.
                res = AssetResourcesManager.InstantiateFromReference(UnityEngine.Random.Range(0,100) <= 50 ? "fish_2_prefab" : "fish_prefab").GetComponent<FishController>();
                res.Initialize(GameManager.Instance);
            }

            return res;
        }
        
        private void PushToPull(string key, IPoolObject obj)
        {
            GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Push(key, obj);
        }
    }
}
