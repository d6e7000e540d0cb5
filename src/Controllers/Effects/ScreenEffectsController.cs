using System;
using System.Collections;
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Controllers.Effects
{
    /// <summary>
    /// Effects over the player's view: the bullet tracer, and the teleport fill that covers the
    /// screen (TeleportFill from 0, clear, to 1, covered).
    /// </summary>
    public class ScreenEffectsController : MonoBehaviour
    {
        public ParticleSystem BulletTracer;

        private PlayerCameraFxController _cameraFxController;

        public float TeleportFill { get; private set; }

        public void Initialize(PlayerCameraFxController cameraFxController)
        {
            _cameraFxController = cameraFxController;
        }

        /// <summary>
        /// After the delay, covers the screen over the duration, then calls onFilled.
        /// </summary>
        public void ShowTeleportEffectFill(float duration, float delay, Action onFilled)
        {
            StartCoroutine(Fill(1f, duration, delay, onFilled));
        }

        /// <summary>
        /// After the delay, clears the screen over the duration, then calls onUnfilled.
        /// </summary>
        public void ShowTeleportEffectUnFill(float duration, float delay, Action onUnfilled)
        {
            StartCoroutine(Fill(0f, duration, delay, onUnfilled));
        }

        private IEnumerator Fill(float target, float duration, float delay, Action onDone)
        {
            yield return new WaitForSeconds(delay);
            float start = TeleportFill;
            for (float time = 0f; time < duration; time += Time.deltaTime)
            {
                TeleportFill = Mathf.Lerp(start, target, time / duration);
                yield return null;
            }

            TeleportFill = target;
            if (onDone != null)
            {
                onDone();
            }
        }
    }
}
