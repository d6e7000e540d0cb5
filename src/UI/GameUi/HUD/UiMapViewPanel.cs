/*
 * Map panel that, while showing, places a marker for each map place lying outside the area seen by
 * the map camera, pointing toward that place. OnInitialize caches the player and world controller,
 * reads the panel's drawing size, creates one marker per place view and hides the panel. Showing
 * the panel switches the screen mode, registers it as an active view and opens the world map; the
 * close button reverses these steps. Each frame the view bounds are recomputed from the camera
 * height, and each marker is hidden or moved along the direction from the view centre to its
 * place.
 */
using System;
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.GlobalMapViewScripts;
using Controllers.MainManagers.EventBus;
using Controllers.World.GlobalWorldScripts;
using UI.GameUi.GameWidgets;
using UI.GameUi.InteractiveItemDialogs;
using UI.UiHelpScripts;
using UnityEngine;
using UI.UiBaseControllers;

namespace UI.GameUi.HUD
{
    public class UiMapViewPanel : UiBasePlayerPanelView
    {
        [SerializeField]
        private GameObject _closeButton;

        private GlobalWorldController _worldController;
        /// <summary>
        /// Scale for marker placement, taken from the right and top drawing dimensions minus 60. If
        /// the root has no UIWidget these stay 0 and every marker sits at the centre.
        /// </summary>
        private float _screenWidth;
        private float _screenHeight;
        /// <summary>
        /// Camera height the shift values were last computed for.
        /// </summary>
        private float _lastZoom;
        /// <summary>
        /// View bounds in world units, measured from the camera position moved forward by
        /// _shiftMiddle. They are recomputed in CheckCameraZoom.
        /// </summary>
        private float _shiftMiddle;
        private float _shiftXLeft;
        private float _shiftXRight;
        private float _shiftZ;
        private float _shiftZBottom;
        
        /// <summary>
        /// One marker per place view. Keying by view means a place listed twice still gets a single
        /// marker.
        /// </summary>
        private readonly Dictionary<GlobalMapPlaceView, GlobalMapPlaceIconView> _currentIcons = new Dictionary<GlobalMapPlaceView, GlobalMapPlaceIconView>();


        protected override void OnInitialize()
        {
            Player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            _worldController = GameManager.DataManager.MainGameLogic.GlobalWorldController;
            UIEventListener.Get(_closeButton.gameObject).onClick += CloseButtonPressed;

            var uiWidget = Root.GetComponent<UIWidget>();
            if (uiWidget != null)
            {
                _screenWidth = uiWidget.drawingDimensions.z - 60;
                _screenHeight = uiWidget.drawingDimensions.w - 60;
            }
            
            var placeViews = GameManager.DataManager.MainGameLogic.GlobalWorldController.GlobalMapView.GetCurrentMapPlaceViews();
            foreach (GlobalMapPlaceView current in placeViews)
            {
                if (!_currentIcons.ContainsKey(current))
                {
                    _currentIcons.Add(current, Controllers.AssetResourcesManager.AddChildFromReference(Root, "MapIslandMarker").GetComponent<GlobalMapPlaceIconView>());
                }
            }
            // The panel starts hidden after its markers are built.
            Hide();
        }

        protected override void OnShow()
        {
            // The map opened from the boat is the travel map, to sail to the other places.
            var screen = Player.PlayerUiController.GameScreenView;
            screen.SetScreenModeIfItsNotEqualsCurrent(screen.ScreenMode == "HUD_Boat" ? "HUD_Map_Travel" : "HUD_Map");
            // Registered as an active view while showing; OnHide removes it again.
            GameManager.DisplayManager.AddActiveView(this);
            _worldController.ShowMap();
        }

        protected override void OnHide()
        {
            GameManager.DisplayManager.RemoveActiveView(this);
        }

        private void Update()
        {
            if (IsShowing)
            {
                UpdateMarkerPositoin();
            }
        }

        private void CloseButtonPressed(GameObject go)
        {
            // Hides the panel, closes the world map, then restores the screen mode that OnShow
            // replaced.
            Hide();
            _worldController.HideMap();
            Player.PlayerUiController.GameScreenView.SwitchToPreviousScreenMode();
        }

        private void UpdateMarkerPositoin()
        {
            var camPos = _worldController.GlobalMapView.TapController.GetCurrentCameraPosition();
            // Camera height (y) acts as the zoom value, so the bounds only change when the camera
            // rises or sinks.
            CheckCameraZoom(camPos.y);
        
            // Moves the reference point forward along z to the view centre, so each place offset
            // below is measured from there.
            camPos.z += _shiftMiddle;
            

            foreach (var pair in _currentIcons)
            {
                var dist = pair.Key.CachedTransform.position - camPos;
                
                // A place counts as in view when its offset, widened by its half size, lies inside
                // both the x range and the z range. In that case its marker is hidden.
                if (dist.x >= 0 && dist.x <= _shiftXRight + pair.Key.PlaceHalfWidth || dist.x < 0
                    && dist.x >= _shiftXLeft - pair.Key.PlaceHalfWidth)
                {
                    if (dist.z < 0 && dist.z >= _shiftZBottom - pair.Key.PlaceHalfHeight || dist.z > 0 &&
                        dist.z <= _shiftZ + pair.Key.PlaceHalfHeight)
                    {
                        pair.Value.gameObject.SetActive(false);
                        continue;
                    }
                }
                
                pair.Value.gameObject.SetActive(true);

                // The offset is flattened to the ground plane and normalized. An offset (3, y, 4)
                // becomes (0.6, 0, 0.8), placing the marker at 0.6 of the half-width right and 0.8
                // of the half-height up.
                dist.y = 0;
                dist = dist.normalized;
                var iconPos = pair.Value.CachedTransform.localPosition;
                iconPos.x = dist.x * _screenWidth;
                iconPos.y = dist.z * _screenHeight;

                pair.Value.CachedTransform.localPosition = iconPos;
                // The same direction is passed to the marker view.
                pair.Value.SetDirection(dist);
            }
        }

        private void CheckCameraZoom(float camY)
        {
            // The bounds are only recomputed when the camera height moves by more than 0.01.
            if (Math.Abs(_lastZoom - camY) > 0.01f)
            {
                _lastZoom = camY;
            
                // Height plus 691, divided by the tangent of a fixed angle, gives a ground
                // distance. With height 9 (so 700), 60° gives 404.1 as the centre shift, 35° gives
                // 999.7 (minus centre = 595.6 far shift) and 85° gives 61.2 (minus centre = -342.9
                // near shift).
                _shiftMiddle = (_lastZoom + 691) / (Mathf.Tan(60.0f * Mathf.Deg2Rad));
                _shiftZ = (_lastZoom + 691) / (Mathf.Tan(35.0f * Mathf.Deg2Rad));
                _shiftZ -= _shiftMiddle;
                _shiftZBottom = (_lastZoom + 691) / (Mathf.Tan(85.0f * Mathf.Deg2Rad));
                _shiftZBottom -= _shiftMiddle;
            
                // The x half-range comes from the far z shift: 595.6 / tan 40° ≈ 709.8, mirrored
                // to the left.
                _shiftXRight = _shiftZ / Mathf.Tan(40.0f * Mathf.Deg2Rad);
                _shiftXLeft = -_shiftXRight;
            }

        }
    }
}
