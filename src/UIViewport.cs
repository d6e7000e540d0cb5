using UnityEngine;

/// <summary>
/// Attaching this script to a camera allows you to set it up to render only part of the screen by specifying transforms that indicate the top-left and bottom-right corners.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera whose screen projection of the two corner transforms defines the viewport; Start
	/// falls back to Camera.main when unset.
	/// </summary>
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	/// <summary>
	/// Orthographic size used when the viewport spans the full screen height; it scales with the
	/// rectangle's height.
	/// </summary>
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null)
			sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		// Does nothing until both corners are assigned.
		if (topLeft != null && bottomRight != null)
		{
			Vector3 v0 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 v1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so the rectangle's bottom edge comes from bottomRight. With a
			// 1000x500 screen, topLeft at (100,400) and bottomRight at (600,150), this gives x
			// 0.1, y 0.3, width 0.5, height 0.5.
			Rect rect = new Rect(v0.x / Screen.width, v1.y / Screen.height, (v1.x - v0.x) / Screen.width, (v0.y - v1.y) / Screen.height);

			// With the example above and fullSize 1, size is 0.5.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
