/*
 * Marks a navigation point with a type string, a target transform and a busy flag; CachedTransform
 * looks up transform on first access and reuses it afterwards.
 */
using UnityEngine;

namespace Controllers.World.LifeFormNavigation
{
    public class NavigationWaypoint : MonoBehaviour
    {
        public string Type;
        public Transform TargetTransform;
        
        public bool IsBusy;
        
        public Transform CachedTransform
        {
            get
            {
                if (_cachedTransform == null)
                {
                    _cachedTransform = transform;
                }
                return _cachedTransform;
            }
        }
        
        private Transform _cachedTransform;
    }
}
