using UnityEngine;

namespace Models.MovementObjects
{
    /// <summary>
    /// The level's way points: the object under which a level keeps the way points that moving
    /// objects (lifts, the benchmark's fly-through) travel along. The points and the moving objects
    /// come with the parts that use them.
    /// </summary>
    public class WayPointController : MonoBehaviour
    {
        /// <summary>
        /// The way points under this object, the ones added since included.
        /// </summary>
        public WayPoint[] WayPoints
        {
            get { return GetComponentsInChildren<WayPoint>(); }
        }
    }
}
