using UnityEngine;

namespace Controllers.Effects
{
    /// <summary>
    /// A camera's own shake, on while IsShaking.
    /// </summary>
    public class CameraShakingAdvanced : MonoBehaviour
    {
        public bool IsShaking;
    }
}
