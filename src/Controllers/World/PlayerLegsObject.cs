using UnityEngine;

namespace Controllers.World
{
    /// <summary>
    /// Marks the collider of the player's legs, so that triggers on the ground (the map's edge)
    /// know the player walked in.
    /// </summary>
    public class PlayerLegsObject : MonoBehaviour
    {
    }
}
