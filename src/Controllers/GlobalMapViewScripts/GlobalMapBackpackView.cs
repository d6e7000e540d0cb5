/*
 * Shows a backpack on the global map. GlobalMapView positions the marker when it creates it, then
 * calls Initialize. SetDataModel subscribes to the backpack's model-view link, whose only handled
 * message, on_manual_destroy, unsubscribes the marker and removes it.
 */
using Controllers.Map;
using Controllers.MainManagers.ModelViewEvent;
using DebugTools;
using UnityEngine;

namespace Controllers.GlobalMapViewScripts
{
    public class GlobalMapBackpackView : MonoBehaviour, IModelViewSubscriber
    {
        private Transform _cachedTransform;
        private GlobalMapView _globalMapView;
        private GlobalBackpackController _backpackDataModel;

        public void Initialize(GlobalMapView globalMapView)
        {
            _globalMapView = globalMapView;
            _cachedTransform = transform;
        }

        public void SetDataModel(GlobalBackpackController backpackController)
        {
            _backpackDataModel = backpackController;
            _backpackDataModel.ModelViewEventLink.Subscribe(this);
        }

        /// <summary>
        /// Recomputes the marker from the backpack's local level position and map place. No handled
        /// message calls it, so the position changes only when code calls this directly. Initialize
        /// must have run first, since this reads the cached transform and the map view.
        /// </summary>
        public void UpdateView()
        {
            _cachedTransform.position =
                _globalMapView.ToGlobalMapPosition(_backpackDataModel.LocalPosition, _backpackDataModel.CurrentPlaceOnGlobalMap);
        }

        public void OnNewMessage(string type, object body = null)
        {
            switch (type)
            {
                case "on_manual_destroy":
                    // Unsubscribing first stops the link from sending messages to an object that
                    // Unity destroys at the end of the frame.
                    _backpackDataModel.ModelViewEventLink.Unsubscribe(this);
                    Destroy(gameObject);
                    break;
            }
        }
    }
}
