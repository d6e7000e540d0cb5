using UnityEngine;

namespace ThirdParty.NavMeshComponents
{
    /// <summary>
    /// A box of the world in which a navigation mesh is built.
    /// </summary>
    public interface INavMeshBox
    {
        Bounds GetBounds();
    }
}
