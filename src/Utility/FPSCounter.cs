using UnityEngine;

namespace Utility
{
    /// <summary>
    /// The frame rate of the last frame, from its frame time.
    /// </summary>
    public class FPSCounter : MonoBehaviour
    {
        public int CurrentFps { get; private set; }

        private void Update()
        {
            if (Time.unscaledDeltaTime > 0f)
            {
                CurrentFps = Mathf.RoundToInt(1f / Time.unscaledDeltaTime);
            }
        }
    }
}
