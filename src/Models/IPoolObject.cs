using UnityEngine;

namespace Models
{
    /// <summary>
    /// An object that ObjectPoolController keeps for reuse.
    /// </summary>
    public interface IPoolObject
    {
        Transform GetCachedTransform();

        /// <summary>
        /// Called when the object goes into the pool.
        /// </summary>
        void OnObjectPulled();

        /// <summary>
        /// Called when the object is taken out of the pool.
        /// </summary>
        void OnObjectGetFromPull();
    }
}
