/*
 * Shows the player's dropped backpacks as objects in the scene. Initialize must run first: it
 * caches the level manager and the global world controller and creates the root that every bag
 * view is put under. On scene load, SpawnBagViewsOnSceneLoading creates a view for each backpack
 * model whose global-map place has the current scene's name. SpawnNewPlayerBackpack creates a
 * model from the player's current bag, moves its position to the water surface or the ground
 * below, and shows it. ManualDestroy removes the views, the root and this controller.
 */
using System.Collections.Generic;
using Controllers.Map;
using Controllers.MainManagers;
using Controllers.World.GlobalWorldScripts;
using UnityEngine;

namespace Controllers.World.Spawn
{
    public class PlayerBagSpawnController : MonoBehaviour
    {
        private LevelManager _levelManager;
        private GlobalWorldController _globalWorldController;
        private GameObject _playerBagsRoot;
        private readonly List<BackpackSceneView> _spawnedBags = new List<BackpackSceneView>();


        
////////////
        public void Initialize()
        {
            _levelManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager;
            _globalWorldController = GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController;

            CreatePlayerBagsRootObject();
        }

        public void SpawnBagViewsOnSceneLoading()
        {
            // Bags are matched to this scene by the scene name of their place on the global map.
            string currentSceneName = _globalWorldController.PlayerController.CurrentPlaceOnGlobalMap.PlaceData.SceneName;

            var manager = _globalWorldController.EntityManager.BackpacksManager;
			
            foreach (var backpack in manager.PlayerBags)
            {
                if(backpack.CurrentPlaceOnGlobalMap.PlaceData.SceneName == currentSceneName)
                {
                    var view = CreateBackpackViewOnScene(backpack.LocalPosition);
                    view.SetModel(backpack);
                }
            }
        }

        public void SpawnNewPlayerBackpack()
        {
            var backpack = _globalWorldController.EntityManager.BackpacksManager.CreatePlayerCurrentBackpack();
            // The position is adjusted and stored in the model before the view is created, so the
            // view appears at the adjusted spot.
            backpack.UpdateLocalPosition(UpdateBackpackPosition(backpack.LocalPosition));
            
            var view = CreateBackpackViewOnScene(backpack.LocalPosition);
            view.SetModel(backpack);
        }

        
        public void ManualDestroy()
        {
            if (_spawnedBags != null)
            {
                foreach (var bg in _spawnedBags)
                {
                    if (bg != null)
                    {
                        bg.ManualDestroy();
                    }
                }
            }
            
            if(_playerBagsRoot != null) 
                Destroy(_playerBagsRoot);

            Destroy(gameObject);
        }
        
        
        
////////////
        private Vector3 UpdateBackpackPosition(Vector3 position)
        {
            // In water, y is set to the top face of the water volume's box collider and x and z
            // are kept; a center y of 2 with extents y of 3 gives 5.
            if (_levelManager.Player != null &&  _levelManager.Player.CurrentWaterVolumeController != null)
            {
                var box = _levelManager.Player.CurrentWaterVolumeController.GetComponent<BoxCollider>();
                position.y = box.bounds.center.y + box.bounds.extents.y;
            }
            else
            {
                RaycastHit hit;
                // Otherwise the ray starts at the bag's own position and reaches 3 units down;
                // with no hit, the position is left unchanged.
                if(Physics.Raycast(new Ray(position, Vector3.down), out hit, 3f))
                {
                    position = hit.point;
                }
            }
            
            return position;
        }

        
        private BackpackSceneView CreateBackpackViewOnScene(Vector3 position)
        {
            var bgGo = AssetResourcesManager.InstantiateFromReference("PlayerWorldBagPrefab");
            // The view is put under the root before the world position is set.
            bgGo.transform.SetParent(_playerBagsRoot.transform);
            bgGo.transform.position = position;
            return bgGo.GetComponent<BackpackSceneView>();
        }
        private void CreatePlayerBagsRootObject()
        {
            _playerBagsRoot = AssetResourcesManager.CreateEmptyGameObject("PlayerBagsRoot");
        }	
    }
}
