using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Models.Interactive
{
    /// <summary>
    /// A workbench: while the player is in its trigger zone, crafting goes three times faster and
    /// what needs a workbench can be made.
    /// </summary>
    public class WorkbenchController : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            var player = other.GetComponent<PlayerViewController>();
            if (player != null && player.Initialized)
            {
                player.SetWorkbench(this);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            var player = other.GetComponent<PlayerViewController>();
            if (player != null && player.Initialized)
            {
                player.UnsetWorkbench(this);
            }
        }
    }
}
