using UnityEngine;

namespace Models.Interactive
{
    /// <summary>
    /// Something locked: the player's use of it is taken and nothing opens.
    /// </summary>
    public class LockedUsableObject : MonoBehaviour
    {
        public void OnPlayerUseObject()
        {
        }
    }
}
