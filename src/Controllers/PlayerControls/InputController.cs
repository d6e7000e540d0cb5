/*
 * Turns each frame's touches into a joystick vector and a look delta when ManualUpdate is polled.
 * The joystick finger's id and first touch point persist across frames. Any other live touch
 * overwrites LookDelta, so with several look fingers the last one in Input.touches wins. Each
 * frame, listeners get the joystick finger's screen position, or null when no finger holds it.
 */
using System;
using UnityEngine;

namespace Controllers.PlayerControls
{
    /// <summary>
    /// Reads the fingers on the screen: one on the left half is the movement joystick, its offset
    /// from where it first touched giving JoystickDirection (full at JoystickRadius pixels); one on
    /// the right half turns the view by its movement (LookDelta, in pixels).
    /// </summary>
    public class InputController
    {
        private const float JoystickRadius = 100f;

        /// <summary>
        /// Null while no finger holds the joystick; only then can a new left-half touch claim it.
        /// </summary>
        private int? _joystickFinger;
        private Vector2 _joystickOrigin;

        public event Action<Vector2?> OnJoystickPositionChangedEvent;

        public InputController()
        {
            InputPlayerBinder = new InputPlayerBinder();
        }

        public InputPlayerBinder InputPlayerBinder { get; private set; }

        public Vector2 JoystickDirection { get; private set; }

        public Vector2 LookDelta { get; private set; }

        public void ManualUpdate(float deltaTime)
        {
            Vector2? joystickPosition = null;
            LookDelta = Vector2.zero;
            foreach (var touch in Input.touches)
            {
                // Ended and canceled touches still arrive this frame, so they release the joystick
                // but add no look.
                bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
                if (_joystickFinger == null && touch.position.x < Screen.width / 2f && ended == false)
                {
                    _joystickFinger = touch.fingerId;
                    _joystickOrigin = touch.position;
                }

                if (touch.fingerId == _joystickFinger)
                {
                    if (ended)
                    {
                        _joystickFinger = null;
                    }
                    else
                    {
                        joystickPosition = touch.position;
                    }
                }
                else if (ended == false)
                {
                    LookDelta = touch.deltaPosition;
                }
            }

            // A joystick finger not seen alive this frame is released, even without an ended
            // phase.
            if (joystickPosition == null)
            {
                _joystickFinger = null;
            }

            // Origin (100,100), finger at (250,100): offset 150 clamps to 100, giving (1,0); at
            // (150,100) it gives (0.5,0).
            JoystickDirection = joystickPosition == null
                ? Vector2.zero
                : Vector2.ClampMagnitude(joystickPosition.Value - _joystickOrigin, JoystickRadius) / JoystickRadius;
            if (OnJoystickPositionChangedEvent != null)
            {
                OnJoystickPositionChangedEvent(joystickPosition);
            }
        }
    }
}
