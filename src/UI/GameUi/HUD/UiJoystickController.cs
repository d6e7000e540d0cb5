/*
 * Draws an on-screen virtual joystick driven by the player input controller's joystick-position
 * event. Init must run before any event arrives. It caches the transform and game object, reads
 * the player and its movement controller, subscribes to the event and stores the UI root's pixel
 * scale. Each event then does one of three things: hides the joystick, places its base at a new
 * touch, or moves the thumb relative to the base within a fixed radius.
 */
using Controllers;
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiJoystickController : MonoBehaviour
    {
        public Transform ThumbSpriteTransform;

        private Transform _cachedTransform;
        private GameObject _cachedGameObject;
        private PlayerMovementController _playerMovementController;
        private PlayerViewController _player;


        /// <summary>
        /// UI root pixel scale, used to turn screen pixels into UI local units.
        /// </summary>
        private float _pixelSizeAdj;
        private float _maxThumbDelta;
        private float _maxThumbDeltaSqr;


        public void Init(GameManager gameManager)
        {
            _cachedTransform = transform;
            _cachedGameObject = gameObject;
            _player = gameManager.DataManager.MainGameLogic.LevelManager.Player;
            _playerMovementController = _player.PlayerMovementController;
            _player.InputController.OnJoystickPositionChangedEvent += OnJoystickMove;
            _pixelSizeAdj = gameManager.DisplayManager.UIRoot.pixelSizeAdjustment;
            // The thumb may move at most 100 units from the base. The squared value lets the check
            // at the clamp skip a square root.
            _maxThumbDelta = 100f;
            _maxThumbDeltaSqr = _maxThumbDelta * _maxThumbDelta;
        }
        
        private void OnJoystickMove(Vector2? touchPosition)
        {
            // While the player is inside a transport, the joystick is hidden and touch input is
            // ignored.
            if (_player.WorldInteractionController.IsPlayerInsideTransport())
            {
                if (_cachedGameObject.activeSelf)
                {
                    _cachedGameObject.SetActive(false);
                }
                return;
            }

            // A null position, or any lock state other than NotLocked, hides the joystick.
            if (touchPosition != null && _playerMovementController.LockState == PlayerLockState.NotLocked)
            {
                var newTouchPosition = touchPosition.Value;
                // Screen coordinates are made relative to the screen centre and then scaled. For
                // example, with a 1920-wide screen and a scale of 1, x = 1160 becomes 200.
                newTouchPosition.x = (newTouchPosition.x - Screen.width / 2f) * _pixelSizeAdj;
                newTouchPosition.y = (newTouchPosition.y - Screen.height / 2f) * _pixelSizeAdj;
                // A touch while the joystick is hidden places the base under the finger and
                // centres the thumb. Later touches only move the thumb.
                if (!_cachedGameObject.activeSelf)
                {
                    _cachedTransform.localPosition = new Vector3(newTouchPosition.x, newTouchPosition.y, 0f);
                    ThumbSpriteTransform.localPosition = Vector3.zero;
                    _cachedGameObject.SetActive(true);
                }
                else
                {
                    var thumbLocalPosition = ThumbSpriteTransform.localPosition;
                    thumbLocalPosition.x = newTouchPosition.x - _cachedTransform.localPosition.x;
                    thumbLocalPosition.y = newTouchPosition.y - _cachedTransform.localPosition.y;
                    // Offsets beyond the radius are pulled back onto it in the same direction:
                    // (300, 400) has length 500 and becomes (60, 80).
                    if (thumbLocalPosition.sqrMagnitude > _maxThumbDeltaSqr)
                    {
                        thumbLocalPosition = thumbLocalPosition.normalized * _maxThumbDelta;
                    }
                    ThumbSpriteTransform.localPosition = thumbLocalPosition;
                }
            }
            else
            {
                _cachedGameObject.SetActive(false);
            }
        }
    }
}
