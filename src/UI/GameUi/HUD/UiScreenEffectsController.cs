/*
 * Plays a damage flash by animating a widget's alpha. The flash fades in to half opacity over 0.25
 * s, holds, then fades out over one second. A new request restarts the effect, except while the
 * fade-in is running.
 */
using System.Collections;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiScreenEffectsController : MonoBehaviour
    {
        public UIWidget WidgetToFade;

        public float WidgetShowTime;

        /// <summary>
        /// False only during the fade-in, so requests that arrive then are ignored.
        /// </summary>
        private bool _canInterrupt = true;

        private const float MAX_ALPHA = 0.5f;

        public void ShowDamageEffect()
        {
            if (_canInterrupt)
            {
                StopAllCoroutines();
                StartCoroutine(ShowEffectCoroutine());
            }
        }


        private IEnumerator ShowEffectCoroutine()
        {
            _canInterrupt = false;
            WidgetToFade.alpha = 1;
            float time = 0f;
            while (time < .25f)
            {
                time += Time.deltaTime;
                // Ramps from 0 to MAX_ALPHA in a quarter second: at time 0.125, alpha is 0.25.
                WidgetToFade.alpha = time * 4f * MAX_ALPHA;
                yield return new WaitForEndOfFrame();
            }
            _canInterrupt = true;
            // The hold lasts WidgetShowTime minus 0.5 s; for example, 1.5 gives a 1 s hold.
            yield return new WaitForSeconds(WidgetShowTime - 0.5f);
            time = 1f;
            while (time > 0f)
            {
                time -= Time.deltaTime;
                // Time starts at 1, so the fade-out from 0.5 to 0 takes about one second.
                WidgetToFade.alpha = time * MAX_ALPHA;
                yield return new WaitForEndOfFrame();
            }
            WidgetToFade.alpha = 0;
        }
    }
}
