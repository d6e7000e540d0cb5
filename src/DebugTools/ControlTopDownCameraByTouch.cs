using System;
using UnityEngine;

namespace DebugTools
{
    /// <summary>
    /// A camera looking down on the map at a fixed tilt: one finger drags it over the map, and a
    /// touch that ends where it began is a tap, sent with its screen position.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class ControlTopDownCameraByTouch : MonoBehaviour
    {
        /// <summary>
        /// Height above the point looked at.
        /// </summary>
        public float Height = 300f;

        /// <summary>
        /// Tilt below the horizon; the point looked at is at the centre of the view.
        /// </summary>
        public float Pitch = 60f;

        /// <summary>
        /// Map units moved per screen pixel dragged.
        /// </summary>
        public float DragSpeed = 0.5f;

        /// <summary>
        /// A touch that moves less than this many pixels is a tap.
        /// </summary>
        public float TapMaxDistance = 20f;

        public Action<Vector2> OnTapAction;

        private Vector2 _touchStartPosition;

        public Vector3 GetCurrentCameraPosition()
        {
            return transform.position;
        }

        public void LookAtPoint(Vector3 point)
        {
            transform.localEulerAngles = new Vector3(Pitch, 0f, 0f);
            transform.position = point + new Vector3(0f, Height, -Height / Mathf.Tan(Pitch * Mathf.Deg2Rad));
        }

        public bool RaycastFromPosition(Vector2 screenPosition, out RaycastHit hitInfo)
        {
            var ray = GetComponent<Camera>().ViewportPointToRay(new Vector3(screenPosition.x / Screen.width, screenPosition.y / Screen.height, 0f));
            return Physics.Raycast(ray, out hitInfo);
        }

        private void Update()
        {
            if (Input.touchCount != 1)
            {
                return;
            }

            var touch = Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    _touchStartPosition = touch.position;
                    break;
                case TouchPhase.Moved:
                    // The map moves with the finger, so the camera moves against it.
                    transform.position -= new Vector3(touch.deltaPosition.x, 0f, touch.deltaPosition.y) * DragSpeed;
                    break;
                case TouchPhase.Ended:
                    if ((touch.position - _touchStartPosition).magnitude <= TapMaxDistance && OnTapAction != null)
                    {
                        OnTapAction(touch.position);
                    }
                    break;
            }
        }
    }
}
