/*
 * Keeps a vehicle's marker on the global map in step with its model, the same way the player
 * marker does, and also removes itself on request. The model's link sends on_manual_update, which
 * is handled only while the marker is active, and on_manual_destroy, which leads to DestroyView.
 * Other messages are ignored.
 */
using Controllers.Map;
using Controllers.MainManagers.ModelViewEvent;
using DebugTools;
using UnityEngine;

namespace Controllers.GlobalMapViewScripts
{
    public class GlobalMapVehicleView : MonoBehaviour, IModelViewSubscriber
    {
        private Transform _cachedTransform;
        private GlobalMapView _globalMapView;
        private GlobalVehicleController _vehicleDataModel;

        public void Initialize(GlobalMapView globalMapView)
        {
            _globalMapView = globalMapView;
            _cachedTransform = transform;
        }

        public void SetDataModel(GlobalVehicleController vehicleDataModel)
        {
            _vehicleDataModel = vehicleDataModel;
            _vehicleDataModel.ModelViewEventLink.Subscribe(this);
		}

        public void OnNewMessage(string type, object body = null)
        {
            switch (type)
            {
                case "on_manual_update":
                    OnManualUpdate();
                    break;
                case "on_manual_destroy":
                    DestroyView();
                    break;
            }
        }

        private void OnManualUpdate()
        {
            if (gameObject.activeInHierarchy)
                UpdateView();
        }

        /// <summary>
        /// The marker moves to where the vehicle went while the map was hidden.
        /// </summary>
        private void OnEnable()
        {
            if (_vehicleDataModel != null)
                UpdateView();
        }

        /// <summary>
        /// Public, so callers can remove the marker directly. The null check covers a view
        /// destroyed before SetDataModel subscribed it, and unsubscribing first stops the link from
        /// messaging an object that Unity destroys at frame end.
        /// </summary>
        public void DestroyView()
        {
            if (_vehicleDataModel != null)
                _vehicleDataModel.ModelViewEventLink.Unsubscribe(this);
            Destroy(gameObject);
        }

        private void UpdateView()
        {
            _cachedTransform.position = _globalMapView.ToGlobalMapPosition(_vehicleDataModel.LocalPosition,
                _vehicleDataModel.CurrentPlaceOnGlobalMap);
            _cachedTransform.localEulerAngles = _vehicleDataModel.LocalRotation;
        }
    }
}
