/*
 * Base for trigger volumes that react to one tagged object. Subclasses set TargetTag and store
 * their data in OnInitialize, then receive one enter call and one exit call per visit, guarded by
 * TargetInZone.
 */
using UnityEngine;

namespace Controllers.ZoneSystem
{
    [RequireComponent(typeof(BoxCollider))]
    public class TriggeredZone : MonoBehaviour
    {
        public virtual string TargetTag { get; protected set; }
        public bool Initialized { get; private set; }
        public bool TargetInZone { get; private set; }

        protected virtual void OnInitialize(object param) {}
        protected virtual void OnEnterTarget(Collider other) {}
        protected virtual void OnExitTarget(Collider other) {}

        public void Initialize(object param)
        {
            // OnInitialize runs before Initialized is set, so no trigger is handled until the
            // subclass has set TargetTag.
            OnInitialize(param);
            Initialized = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!Initialized)
            {
                return;
            }
            
            if (other.gameObject.CompareTag(TargetTag) && !TargetInZone)
            {
                TargetInZone = true;
                OnEnterTarget(other);
            }
        }
        
        private void OnTriggerExit(Collider other)
        {
            if (!Initialized)
            {
                return;
            }
            
            if (other.gameObject.CompareTag(TargetTag) && TargetInZone)
            {
                // The exit callback runs while TargetInZone is still true; the flag is cleared
                // only afterward.
                OnExitTarget(other);
                TargetInZone = false;
            }
        }
    }
}
