/*
 * Each frame, ManualUpdate reads joystick and look input through the PlayerViewController on the
 * same object. It turns the body and CameraPivot, then moves the CharacterController, so
 * Initialize must run first. Jump and ResetJumpVelocity only set the shared vertical velocity that
 * the next update applies.
 */
using System;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// Moves the player's CharacterController from the joystick and turns the view from the look
    /// finger: walking under gravity on land, swimming along the view in water. Nothing moves while
    /// movement is locked, by LockState or by the HUD's screen mode.
    /// </summary>
    [RequireComponent(typeof(CharacterController))]
    public class PlayerMovementController : MonoBehaviour
    {
        public Transform CameraPivot;
        public float WalkSpeed = 4f;
        public float SwimSpeed = 2f;
        public float JumpSpeed = 5f;
        public float Gravity = 9.81f;
        public float LookSpeed = 0.2f;

        public Action<Vector3> OnCharacterMove;

        private PlayerViewController _player;
        private float _verticalVelocity;
        private float _pitch;

        public PlayerLockState LockState { get; set; }

        public bool InWaterMode { get; set; }

        public bool UnderWaterMode { get; set; }

        public CharacterController CharacterController { get; private set; }

        public void Initialize()
        {
            CharacterController = GetComponent<CharacterController>();
            _player = GetComponent<PlayerViewController>();
        }

        public void Jump()
        {
            // A jump needs ground or water; in water the water branch then slows the lift to zero.
            if (LockState == PlayerLockState.NotLocked && (CharacterController.isGrounded || InWaterMode))
            {
                _verticalVelocity = JumpSpeed;
            }
        }

        public void ResetJumpVelocity()
        {
            _verticalVelocity = 0f;
        }

        public void ManualUpdate(float deltaTime)
        {
            // A disabled controller or full lock skips the whole frame, turning and gravity
            // included.
            if (CharacterController.enabled == false || LockState == PlayerLockState.FullLock)
            {
                return;
            }

            var screen = _player.PlayerUiController.GameScreenView;
            bool movementLocked = LockState == PlayerLockState.LockMovement || (screen != null && screen.LockMovement);
            Vector2 input = movementLocked ? Vector2.zero : _player.InputController.JoystickDirection;
            Turn(movementLocked ? Vector2.zero : _player.InputController.LookDelta);

            Vector3 motion;
            if (InWaterMode)
            {
                motion = (CameraPivot.forward * input.y + transform.right * input.x) * SwimSpeed * deltaTime;
                // In water, gravity only uses up upward velocity: JumpSpeed 5 with Gravity 9.81
                // reaches 0 in about 0.51 s, and the player never sinks.
                _verticalVelocity = Mathf.Max(0f, _verticalVelocity - Gravity * deltaTime);
                motion.y += _verticalVelocity * deltaTime;
            }
            else
            {
                motion = (transform.forward * input.y + transform.right * input.x) * WalkSpeed * deltaTime;
                // A grounded fall resets to 0 rather than accumulating, so stepping off a ledge
                // starts falling from rest.
                _verticalVelocity = CharacterController.isGrounded && _verticalVelocity < 0f ? 0f : _verticalVelocity - Gravity * deltaTime;
                motion.y = _verticalVelocity * deltaTime;
            }

            CharacterController.Move(motion);
            // Motion from gravity alone, such as falling, is not reported.
            if (OnCharacterMove != null && (input.x != 0f || input.y != 0f))
            {
                OnCharacterMove(motion);
            }
        }

        private void Turn(Vector2 lookDelta)
        {
            transform.Rotate(0f, lookDelta.x * LookSpeed, 0f);
            // Pitch stays within ±80 degrees so the view cannot flip; yaw turns the whole body.
            _pitch = Mathf.Clamp(_pitch - lookDelta.y * LookSpeed, -80f, 80f);
            CameraPivot.localRotation = Quaternion.Euler(_pitch, 0f, 0f);
        }
    }
}
