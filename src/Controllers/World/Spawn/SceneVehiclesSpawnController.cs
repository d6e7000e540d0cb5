/*
 * Spawns scene objects for each vehicle whose global-map place is in the player's current scene,
 * using the vehicle's prefab and stored local position. SceneVehiclesSpawnController keeps the
 * spawned views in one list, so later lookups, respawns and teardown all work on that list.
 * Initialize must run first because it fetches the world controller and creates the list. After
 * that, SpawnVehiclesOnSceneLoading fills the list and ManualDestroy empties the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Controllers.Map;
using Models.Transport;
using Controllers.World.Technics;
using Controllers.World.Boats;
using Controllers.World.Water;

namespace Controllers.World.Spawn
{
    public class SceneVehiclesSpawnController : MonoBehaviour
    {
        /// <summary>
        /// Source of the player's current place and the transport manager's vehicle list; set once
        /// in Initialize.
        /// </summary>
        private Controllers.World.GlobalWorldScripts.GlobalWorldController _globalWorldController;
        /// <summary>
        /// Holds one view per spawned vehicle in spawn order, as car or boat view controllers typed
        /// as MonoBehaviour; the other methods tell them apart with an `as` cast.
        /// </summary>
        private List<MonoBehaviour> _vehicleViews;

        public void Initialize()
        {
            _globalWorldController = Controllers.GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController;
            _vehicleViews = new List<MonoBehaviour>();
        }


        public void SpawnVehiclesOnSceneLoading()
        {
            // A vehicle is spawned only if its place resolves to the same scene name as the
            // player's place; vehicles parked in other scenes are skipped.
            string gameSceneName = _globalWorldController.PlayerController.CurrentPlaceOnGlobalMap.PlaceData.SceneName;
            foreach (GlobalVehicleController vehicle in _globalWorldController.EntityManager.TransportManager.Vehicles)
            {
                if (vehicle.CurrentPlaceOnGlobalMap.PlaceData.SceneName == gameSceneName)
                {
                    // The view must exist before it can be bound. The cast below relies on the
                    // prefab's returned component being the matching car or boat view.
                    MonoBehaviour vehicleView = CreateVehicleViewOnScene(vehicle);
                    if (vehicle.VehicleTemplate.VehicleType == VehicleType.Car)
                    {
                        (vehicleView as SceneCarViewController).SetDataModel(vehicle as GlobalCarController);
                    }
                    else if (vehicle.VehicleTemplate.VehicleType == VehicleType.Boat)
                    {
                        (vehicleView as SceneBoatViewController).SetDataModel(vehicle as GlobalBoatController);
                    }

                    // A vehicle of any other type is still added, with no data model set.
                    _vehicleViews.Add(vehicleView);
                }
            }
        }

        public void ManualDestroy()
        {
            // Only the car and boat views are told to destroy themselves; the list keeps its
            // entries, and the controller's own GameObject is destroyed after the loop.
            for (int i = (_vehicleViews.Count - 1); i >= 0 ; i--)
            {
                MonoBehaviour vehicleView = _vehicleViews[i];
                SceneCarViewController carView = vehicleView as SceneCarViewController;
                if (carView != null)
                {
                    carView.ManualDestroy();
                    continue;
                }
                
                SceneBoatViewController boatView = vehicleView as SceneBoatViewController;
                if (boatView != null)
                {
                    boatView.ManualDestroy();
                    continue;
                }
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// Scans every view and keeps the first one with the smallest squared distance; returns
        /// null when nothing has been spawned.
        /// </summary>
        public MonoBehaviour FindNearestToPlayerVehicle(Vector3 playerPosition)
        {
            if (_vehicleViews.Count > 0)
            {
                // Squared distances keep the same order as real distances and need no square root.
                // For example, views at 3 and 4 units give 9 and 16, so the first one wins.
                float sqrDist = (playerPosition - _vehicleViews[0].transform.position).sqrMagnitude;
                MonoBehaviour nearestVehicle = _vehicleViews[0];
                foreach (MonoBehaviour vehicle in _vehicleViews)
                {
                    float vehicleSqrDist = (playerPosition - vehicle.transform.position).sqrMagnitude;
                    // The comparison is strict, so when two views are equally close the earlier
                    // one in the list is kept.
                    if (vehicleSqrDist < sqrDist)
                    {
                        sqrDist = vehicleSqrDist;
                        nearestVehicle = vehicle;
                    }
                }
                return nearestVehicle;
            }

            return null;
        }

        /// <summary>
        /// Walks the list from the end and moves only the first car view it meets, which is the car
        /// added last; boats are skipped, and nothing happens if there is no car.
        /// </summary>
        public void RespawnCar(Vector3 respawnPointPosition, Vector3 respawnPointLocalEulerAngles)
        {
            for (int i = (_vehicleViews.Count - 1); i >= 0 ; i--)
            {
                
                MonoBehaviour vehicleView = _vehicleViews[i];
                SceneCarViewController carView = vehicleView as SceneCarViewController;
                if (carView != null)
                {
                    carView.CachedTransform.position = respawnPointPosition;
                    carView.CachedTransform.localEulerAngles = respawnPointLocalEulerAngles;
                    return;
                }
            }
        }
        
        
        /// <summary>
        /// Cars get their height corrected and boats keep their stored position. Any other type
        /// stays at Vector3.zero.
        /// </summary>
        private MonoBehaviour CreateVehicleViewOnScene(GlobalVehicleController vehicleController)
        {
            Vector3 spawnPos = Vector3.zero;
            if (vehicleController.VehicleTemplate.VehicleType == VehicleType.Car)
            {
                spawnPos = GetCarSpawnPosition(vehicleController.LocalPosition);
            }
            else
            if (vehicleController.VehicleTemplate.VehicleType == VehicleType.Boat)
            {
                spawnPos = GetBoatSpawnPosition(vehicleController.LocalPosition);
            }
            
            // The prefab is created with no parent; only the world position is set here, and
            // rotation is left to the prefab.
            GameObject vehicleView = AssetResourcesManager.InstantiateFromReference(vehicleController.VehicleTemplate.PrefabName, null, false);
            vehicleView.transform.position = spawnPos;
            return vehicleView.GetComponent<MonoBehaviour>();
        }
        
        private Vector3 GetCarSpawnPosition(Vector3 defaultSpawnPos)
        {
            Vector3 currPos = defaultSpawnPos;
            
            //No need to check. Terrain is always exist at every game scene 
            RaycastHit hit;
            // The ray starts 50 units above and 2 units forward of the stored point and is 50
            // long, so it reaches down to the stored height. For example, stored (10, 5, 20) casts
            // from (10, 55, 22) down to y = 5.
            Vector3 point = currPos + Vector3.up * 50 + Vector3.forward * 2;
            Ray ray = new Ray(point, Vector3.down);
            if (Physics.Raycast(ray, out hit, 50))
            {
                WaterVolumeController water = hit.collider.gameObject.GetComponent<WaterVolumeController>();
                if (water != null)
                {
                    // On water, the hit point itself is used, including the 2-unit forward offset,
                    // so the car is placed on the water surface.
                    currPos = hit.point;
                }
                else
                {
                    // Otherwise only the height changes: X and Z stay as stored and Y snaps to the
                    // terrain. If nothing is hit within range, the stored position is returned
                    // unchanged.
                    currPos.y = Terrain.activeTerrain.SampleHeight(currPos);
                }
            }
            
            return currPos;
        }
        
        /// <summary>
        /// Returns the stored position as-is.
        /// </summary>
        private Vector3 GetBoatSpawnPosition(Vector3 defaultSpawnPos)
        {
            Vector3 currPos = defaultSpawnPos;
            
            return currPos;
        }
    }
}
