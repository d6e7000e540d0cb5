using ThirdParty.NavMeshComponents;
using UnityEngine;

namespace Controllers.World
{
    /// <summary>
    /// A creature zone: its creatures walk on the navigation mesh inside its box. The box is the
    /// world bounds of its box collider.
    /// </summary>
    public class BasicLifeFormsSpawnZone : MonoBehaviour, INavMeshBox
    {
        public bool ExploredByPlayer { get; set; }

        public Bounds GetBounds()
        {
            return GetComponent<BoxCollider>().bounds;
        }
    }
}
