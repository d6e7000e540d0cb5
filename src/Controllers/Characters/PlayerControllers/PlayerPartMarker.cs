using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// Marks a child of the player's prefab as one of its parts.
    /// </summary>
    public class PlayerPartMarker : MonoBehaviour
    {
        public PlayerPart PlayerPart;
    }
}
