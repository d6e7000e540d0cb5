/*
 * Rotates a place icon's background about Z so that it points along a given direction on the map.
 */
using UnityEngine;

namespace Controllers.GlobalMapViewScripts
{
    public class GlobalMapPlaceIconView : MonoBehaviour
    {
		[SerializeField] private UIWidget _background;
		public Transform CachedTransform { get; private set; }

		private void Awake()
		{
			CachedTransform = transform;
		}

		public void SetDirection(Vector3 direction)
		{
			// Vector3.Angle is unsigned (0 to 180), so the sign comes from x. Direction (1,0,0)
			// gives 90, then -90; (-1,0,0) gives +90; (0,0,-1) gives 180.
			var rotationSign = direction.x>0 ? -1 : 1;
			var rotation = Vector3.Angle(Vector3.forward, direction) * rotationSign;
			_background.cachedTransform.localEulerAngles = new Vector3(0f, 0f, rotation);
		}
    }
}
