/*
 * Base for zones that expose a centre and random points. Awake is private and forwards to OnAwake,
 * so subclasses hook startup there.
 */
using UnityEngine;

namespace Controllers.ZoneSystem.ZoneApi
{
    public abstract class ZoneApi: MonoBehaviour
    {
        public abstract Vector3 GetCenter();

        public virtual Vector3 GetRandomPointVector3()
        {
            return Vector3.zero;
        }

        protected virtual void OnAwake() { }

        private void Awake()
        {
            OnAwake();
        }
    }
}
