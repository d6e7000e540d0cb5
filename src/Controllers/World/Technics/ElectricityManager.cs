using UnityEngine;

namespace Controllers.World.Technics
{
    /// <summary>
    /// The level's electricity: the registry of the power units and fuel tanks of the player's
    /// buildings, through Instance, and the relinking of the tanks to their units after a load.
    /// </summary>
    public class ElectricityManager : MonoBehaviour
    {
        public static ElectricityManager Instance { get; private set; }

        public void Initialize()
        {
            Instance = this;
        }

        /// <summary>
        /// Runs once the constructions are restored, when every unit a tank names exists.
        /// </summary>
        public void RestoreLinks()
        {
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
