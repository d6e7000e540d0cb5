/*
 * Places a map marker for an animal zone. After Initialize supplies the map view, SetDataModel
 * converts the zone object's world position into map coordinates once. The conversion uses the
 * player's current map place, not one stored on the zone, and the marker is not moved afterwards.
 */
using Controllers.MainManagers;
using Controllers.Map;
using Controllers.ZoneSystem;
using DebugTools;
using UnityEngine;

namespace Controllers.GlobalMapViewScripts
{
    public class GlobalMapAnimalsZoneView : MonoBehaviour
    {
        private Transform _cachedTransform;
        private GlobalMapView _globalMapView;
        private ExploreAnimalsZone _exploreZoneModel;

        public void Initialize(GlobalMapView globalMapView)
        {
            _globalMapView = globalMapView;
            _cachedTransform = transform;
        }

        public void SetDataModel(ExploreAnimalsZone exploreZoneModel)
        {
            _exploreZoneModel = exploreZoneModel;
            _cachedTransform.position =
                _globalMapView.ToGlobalMapPosition(exploreZoneModel.transform.position,
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.CurrentPlaceOnGlobalMap);
        }
    }
}
