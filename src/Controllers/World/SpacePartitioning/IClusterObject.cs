using UnityEngine;

namespace Controllers.World.SpacePartitioning
{
    /// <summary>
    /// Something kept in a space cluster: it wakes and sleeps with its cluster and is ticked while
    /// the cluster is active.
    /// </summary>
    public interface IClusterObject
    {
        void ActivateObject();

        void DeactivateObject();

        void ManualUpdate(float timeDelta);

        Vector3 GetPosition();
    }
}
