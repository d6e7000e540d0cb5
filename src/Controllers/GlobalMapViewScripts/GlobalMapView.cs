/*
 * Builds and drives the global map. Initialize creates a marker for the player, a view for each
 * level place, and markers for existing backpacks and vehicles, subscribes to creation events for
 * later ones, and then hides the map root. ShowMap and HideMap swap between the island camera and
 * the map. ToGlobalMapPosition is the shared conversion every marker uses to turn a position
 * inside a level into a map position beside that level's place view. Taps on place views go to the
 * world controller, and animal zone markers are added and cleared apart from the others.
 */
using Controllers.GameScenesManagement;
using Controllers.Map;
using Controllers.World.GlobalWorldScripts;
using Controllers.ZoneSystem;
using DebugTools;
using Models.Transport;
using System.Collections.Generic;
using UnityEngine;
using Utility;

namespace Controllers.GlobalMapViewScripts
{
    public class GlobalMapView : MonoBehaviour
	{
		/// <summary>
		/// Parent of every marker and place view; toggling it shows or hides the whole map.
		/// </summary>
		public GameObject MapRoot;
		/// <summary>
		/// Height given to every map position, for place views and markers alike.
		/// </summary>
		public float WaterLevelY;
        public ControlTopDownCameraByTouch TapController;

        /// <summary>
        /// Camera that ShowMap disables and HideMap re-enables; null while the map is hidden.
        /// </summary>
        private Camera _mainIslandCamera;
		private MapCloudsManager _mapCloudsManager;
	    private GlobalWorldController _globalWorldController;
		private List<GlobalMapPlaceView> _mapPlaceViews;
		private List<GlobalMapBackpackView> _mapBackpackViews;
		private List<GlobalMapVehicleView> _mapVehicleViews;
	    private List<GlobalMapAnimalsZoneView> _mapAnimalsZoneViews;
		private GlobalMapPlayerView _playerView;

        public void Initialize()
        {
            _globalWorldController = GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController;
            _mapCloudsManager = GetComponentInChildren<MapCloudsManager>(true);
            _mapCloudsManager.Init();
            _mapPlaceViews = new List<GlobalMapPlaceView>();
            _mapBackpackViews = new List<GlobalMapBackpackView>();
            _mapVehicleViews = new List<GlobalMapVehicleView>();
		    _mapAnimalsZoneViews = new List<GlobalMapAnimalsZoneView>();
            // The order matters. Backpack and vehicle views compute their position as they are
            // created, which needs the place views to be registered already. The player marker
            // only computes its position when it is enabled or updated, so it can come first.
            AddPlayerMarker();
            AddStaticMapPlaceObjects();
            AddBackpackObjects();
            AddVehicleObjects();
            TapController.OnTapAction += OnScreenTap;
            // The map starts hidden; ShowMap activates it.
            MapRoot.SetActive(false);
        }

        public void ShowMap()
        {
            // Kept in a field because a disabled camera is no longer returned by Camera.main, so
            // HideMap could not find it again.
            _mainIslandCamera = Camera.main;
            if (_mainIslandCamera != null)
                _mainIslandCamera.enabled = false;
            MapRoot.SetActive(true);
            _mapCloudsManager.TurnOn();
            // Runs after activation so the camera centres on the player's converted position.
            LookAtPlayer();
        }

        public void HideMap()
        {
            if(_mainIslandCamera!=null)
                _mainIslandCamera.enabled = true;
            _mainIslandCamera = null;
            MapRoot.SetActive(false);
            _mapCloudsManager.TurnOff();
        }

	    /// <summary>
	    /// Maps the XZ of a level position onto the place view's box collider. Both axes are
	    /// divided by the scene bounds' width, which keeps the aspect, then scaled by the
	    /// collider's local X size (the object's scale is not applied) and added to the collider
	    /// object's position. Example: bounds at (-100,-50) with width 200 and level point (0,0)
	    /// give (0.5,0.25); with size.x 4 that is (2,1), added to the place's X and Z at
	    /// WaterLevelY. The place must be a GameLevel place registered at Initialize, or placeView
	    /// is null.
	    /// </summary>
	    public Vector3 ToGlobalMapPosition(Vector3 localLevelPosition, GlobalMapPlace globalMapPlace)
        {
            var placeView = GetMapPlaceView(globalMapPlace);
	        var collider = placeView.GetComponent<BoxCollider>();
			var from = new Vector2(localLevelPosition.x, localLevelPosition.z);
			var correctedPosition = (from - globalMapPlace.SceneBounds.position) / globalMapPlace.SceneBounds.width;
			correctedPosition *= collider.size.x;
			var placeViewPosition = collider.transform.position;
            return new Vector3(placeViewPosition.x
                               + correctedPosition.x,
				WaterLevelY, collider.transform.position.z
				+ correctedPosition.y);
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so callers see later additions.
        /// </summary>
        public List<GlobalMapPlaceView> GetCurrentMapPlaceViews()
        {
            return _mapPlaceViews;
        }

        /// <summary>
        /// Linear search comparing models with ==; returns null when no view was made for the
        /// place.
        /// </summary>
        private GlobalMapPlaceView GetMapPlaceView(GlobalMapPlace globalMapPlace)
        {
            foreach (var mapPlaceView in _mapPlaceViews)
            {
                if (mapPlaceView.GetDataModel() == globalMapPlace)
                    return mapPlaceView;
            }
            return null;
        }

		private void AddPlayerMarker()
		{
		    var playerObject = AssetResourcesManager.AddChildFromReference(MapRoot, "MapPlayer");
		    _playerView = playerObject.GetComponent<GlobalMapPlayerView>();
		    _playerView.Initialize(this);
		    _playerView.SetDataModel(_globalWorldController.PlayerController);
		}

        private void AddStaticMapPlaceObjects()
        {
            foreach (var globalMapPlaceItem in _globalWorldController.GlobalMapPlaceManager.GlobalMapPlaces)
            {
                var gameScene = globalMapPlaceItem.Value.PlaceData;
                // Only the game's levels are places to travel to.
                if (gameScene.SceneType != GameSceneType.GameLevel)
                {
                    continue;
                }

                var placeObject = AssetResourcesManager.AddChildFromReference(MapRoot, gameScene.PrefabName);
                // PositionOnMap is two-dimensional: its x and y become world X and Z.
                placeObject.transform.position = new Vector3(gameScene.PositionOnMap.x, WaterLevelY, gameScene.PositionOnMap.y);
                var mapPlaceView = placeObject.GetComponent<GlobalMapPlaceView>();
                mapPlaceView.SetDataModel(globalMapPlaceItem.Value);
                _mapPlaceViews.Add(mapPlaceView);
            }
        }

		private void AddBackpackObjects()
		{
            foreach (var backpackController in _globalWorldController.EntityManager.BackpacksManager.PlayerBags)
            {
                OnBackpackCreate(backpackController);
            }
		    // Existing bags get views first; the subscription then covers bags created later.
		    _globalWorldController.EntityManager.BackpacksManager.OnBackpackCreate += OnBackpackCreate;
		}

	    private void OnBackpackCreate(GlobalBackpackController backpack)
	    {
	        var view = CreateBackpackView(backpack);
	        // Initialize comes after creation because CreateBackpackView already positions the
	        // marker through this view directly.
	        view.Initialize(this);
            _mapBackpackViews.Add(view);
        }

        private GlobalMapBackpackView CreateBackpackView(GlobalBackpackController packpackModel)
        {
            var bagObject = AssetResourcesManager.AddChildFromReference(MapRoot, "MapPlayerBag");
            var bagView = bagObject.GetComponent<GlobalMapBackpackView>();
            bagView.transform.position = ToGlobalMapPosition(packpackModel.LocalPosition, packpackModel.CurrentPlaceOnGlobalMap);
            bagView.SetDataModel(packpackModel);
            return bagView;
        }

        private void AddVehicleObjects()
		{
            foreach (var vehicleController in _globalWorldController.EntityManager.TransportManager.Vehicles)
            {
                OnVehicleCreate(vehicleController);
            }
            _globalWorldController.EntityManager.TransportManager.OnVehicleCreate += OnVehicleCreate;
		}

        private void OnVehicleCreate(GlobalVehicleController globalVehicleController)
        {
            var view = CreateVehicleView(globalVehicleController);
            view.Initialize(this);
            _mapVehicleViews.Add(view);
        }

        private GlobalMapVehicleView CreateVehicleView(GlobalVehicleController vehicleModel)
        {
            var vehicleTemplate = vehicleModel.VehicleTemplate;
            // Each vehicle template names its own map prefab.
            var vehicleObject = AssetResourcesManager.AddChildFromReference(MapRoot, vehicleTemplate.MapPrefabName);
            var vehicleView = vehicleObject.GetComponent<GlobalMapVehicleView>();
            vehicleView.transform.position = ToGlobalMapPosition(vehicleModel.LocalPosition, vehicleModel.CurrentPlaceOnGlobalMap);
            vehicleView.SetDataModel(vehicleModel);
            return vehicleView;
        }

	    /// <summary>
	    /// Called from outside. These views are kept apart from the other markers, so
	    /// ClearLocalViews can remove just them.
	    /// </summary>
	    public void AddAnimalZoneView(ExploreAnimalsZone zone)
	    {
	        var animalZoneView = CreateAnimalZonesView(zone);
            _mapAnimalsZoneViews.Add(animalZoneView);
	    }

	    private GlobalMapAnimalsZoneView CreateAnimalZonesView(ExploreAnimalsZone zone)
	    {
	        // Instantiated from the zone's own prefab rather than by name, under MapRoot so it
	        // shows and hides with the map.
	        var objectOnMap = Instantiate(zone.MapPrefab, MapRoot.transform);
	        var animalZonesView = objectOnMap.GetComponent<GlobalMapAnimalsZoneView>();
            animalZonesView.Initialize(this);
            animalZonesView.SetDataModel(zone);
	        return animalZonesView;
	    }

        private void OnScreenTap(Vector2 position)
        {
            RaycastHit hitInfo;
            if (TapController.RaycastFromPosition(position, out hitInfo))
            {
                // GetComponent searches only the hit collider's own object, so a collider on a
                // child of a place view is not recognised.
                var hittedPlaceView = hitInfo.collider.GetComponent<GlobalMapPlaceView>();
                if (hittedPlaceView != null)
                {
                    _globalWorldController.OnMapPlaceClicked(hittedPlaceView.GetDataModel());
                }
            }
        }

	    private void LookAtPlayer()
        {
            TapController.LookAtPoint(ToGlobalMapPosition(_globalWorldController.PlayerController.LocalPosition,
                _globalWorldController.PlayerController.CurrentPlaceOnGlobalMap));
        }

        private void OnDestroy()
        {
            // The null checks cover an object destroyed before Initialize ran, when nothing had
            // been subscribed.
            if (TapController != null)
                TapController.OnTapAction -= OnScreenTap;
            if (_globalWorldController != null)
            {
                _globalWorldController.EntityManager.BackpacksManager.OnBackpackCreate -= OnBackpackCreate;
                _globalWorldController.EntityManager.TransportManager.OnVehicleCreate -= OnVehicleCreate;
            }
        }

	    public void ClearLocalViews()
	    {
	        // Walks backwards so that RemoveAt does not shift entries not yet visited. Only animal
	        // zone views are cleared; the other markers stay.
	        for (int i = _mapAnimalsZoneViews.Count-1; i >=0; i--)
	        {
                Destroy(_mapAnimalsZoneViews[i].gameObject);
                _mapAnimalsZoneViews.RemoveAt(i);
            }
        }
	}
}
