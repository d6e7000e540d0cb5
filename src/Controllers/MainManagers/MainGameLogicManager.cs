using UnityEngine;

namespace Controllers.MainManagers
{
    /// <summary>
    /// The game's logic: creates the save manager, the global world and the level as their parts
    /// join, and ticks them each frame.
    /// </summary>
    public class MainGameLogicManager : MonoBehaviour
    {
        public void Initialize()
        {
        }

        public void ManualUpdate(float deltaTime)
        {
        }
    }
}
