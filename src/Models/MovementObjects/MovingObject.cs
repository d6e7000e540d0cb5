using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Models.MovementObjects
{
    /// <summary>
    /// Moves its object at Speed from way point to way point, with EasingFunc over each leg. It
    /// travels only to its linked way points; on arrival it reports the point and goes on to the
    /// point's NextPoint while that one is linked too.
    /// </summary>
    public class MovingObject : MonoBehaviour
    {
        public event Action<WayPoint> OnArriveWayPoint;

        public Ease EasingFunc = Ease.Linear;

        /// <summary>
        /// Units a second.
        /// </summary>
        public float Speed = 5f;

        public WayPoint[] LinkedWayPoints;

        private WayPoint _target;

        /// <summary>
        /// Links the way points of the controller.
        /// </summary>
        public void Init(WayPointController wayPointController)
        {
            LinkedWayPoints = wayPointController.WayPoints;
        }

        /// <summary>
        /// Leaves the leg it is on and heads for the target; a target that is not linked is ignored.
        /// </summary>
        public void MoveTo(WayPoint target)
        {
            if (target == null || LinkedWayPoints == null || LinkedWayPoints.Contains(target) == false)
            {
                return;
            }

            _target = target;
            transform.DOKill();
            var position = target.CachedTransform.position;
            float duration = Vector3.Distance(transform.position, position) / Speed;
            Utility.TweenManager.DoMove(transform, position, duration, () => OnArrive(target), 0f, EasingFunc);
        }

        private void OnArrive(WayPoint wayPoint)
        {
            if (_target != wayPoint)
            {
                return;
            }

            _target = null;
            if (OnArriveWayPoint != null)
            {
                OnArriveWayPoint(wayPoint);
            }

            // A handler may have sent the object elsewhere.
            if (_target == null)
            {
                MoveTo(wayPoint.NextPoint);
            }
        }
    }
}
