using UnityEngine;

namespace Models.MovementObjects
{
    /// <summary>
    /// A point that moving objects travel to. A moving object that arrives goes on to the next point
    /// of the route when there is one.
    /// </summary>
    public class WayPoint : MonoBehaviour
    {
        public WayPoint NextPoint;

        public Transform CachedTransform { get; private set; }

        private void Awake()
        {
            CachedTransform = transform;
        }
    }
}
