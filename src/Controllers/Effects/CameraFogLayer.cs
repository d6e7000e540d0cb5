using UnityEngine;

namespace Controllers.Effects
{
    /// <summary>
    /// The fog a camera draws: its colour and the distances where it starts and where it is full.
    /// </summary>
    public class CameraFogLayer : MonoBehaviour
    {
        public Color FogColor;
        public float FogStartDistance;
        public float FogEndDistance;
    }
}
