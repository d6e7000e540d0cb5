/*
 * Keeps the player's marker on the global map in step with the player model. Initialize must run
 * before any refresh, since a refresh reads the cached transform and the map view; SetDataModel
 * then subscribes to the model's link. A refresh happens on the on_manual_update message while the
 * marker is active, and on every enable. The enable case covers updates that were skipped while
 * the map was hidden.
 */
using Controllers.Map;
using Controllers.MainManagers.ModelViewEvent;
using DebugTools;
using UnityEngine;

namespace Controllers.GlobalMapViewScripts
{
    public class GlobalMapPlayerView : MonoBehaviour, IModelViewSubscriber
    {
        private Transform _cachedTransform;
        private GlobalMapView _globalMapView;
        private GlobalPlayerController _playerDataModel;

        public void Initialize(GlobalMapView globalMapView)
        {
            _globalMapView = globalMapView;
            _cachedTransform = transform;
        }

        public void SetDataModel(GlobalPlayerController playerController)
        {
            _playerDataModel = playerController;
            _playerDataModel.ModelViewEventLink.Subscribe(this);
	    }

        public void OnNewMessage(string type, object body = null)
        {
            switch (type)
            {
                case "on_manual_update":
                    OnManualUpdate();
                    break;
            }
        }

        private void OnManualUpdate()
        {
            // Updates that arrive while the map is hidden are skipped; OnEnable refreshes the
            // marker when the map opens again.
            if (gameObject.activeInHierarchy)
                UpdateView();
        }

        private void OnEnable()
        {
            // OnEnable can run before SetDataModel, for example when an active prefab is
            // instantiated; with no model there is nothing to place yet.
            if (_playerDataModel != null)
                UpdateView();
        }

        private void UpdateView()
        {
            // The position goes through the map's place-relative conversion, and the model's local
            // rotation is copied unchanged as local Euler angles.
            _cachedTransform.position = _globalMapView.ToGlobalMapPosition(_playerDataModel.LocalPosition,
                _playerDataModel.CurrentPlaceOnGlobalMap);
            _cachedTransform.localEulerAngles = _playerDataModel.LocalRotation;
        }
    }
}
