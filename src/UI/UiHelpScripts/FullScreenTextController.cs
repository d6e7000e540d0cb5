/*
 * Shows a text and fades it with a coroutine. The label's alpha rises from 0 to 1 over the fade-in
 * time, stays at 1 for the show time, then falls back to 0.
 */
using System.Collections;
using UnityEngine;

namespace UI.UiHelpScripts
{
    /// <summary>
    /// A text over the whole screen: it fades in, stays, then fades out.
    /// </summary>
    public class FullScreenTextController : MonoBehaviour
    {
        public UILabel TextLabel;

        public void ShowText(string text, float fadeInTime, float showTime, float fadeOutTime)
        {
            TextLabel.text = text;
            // Stopping any running fade means a new text restarts at fade-in, and two coroutines
            // never set alpha at once.
            StopAllCoroutines();
            StartCoroutine(ShowTextCoroutine(fadeInTime, showTime, fadeOutTime));
        }

        private IEnumerator ShowTextCoroutine(float fadeInTime, float showTime, float fadeOutTime)
        {
            for (float t = 0f; t < fadeInTime; t += Time.deltaTime)
            {
                TextLabel.alpha = t / fadeInTime;
                yield return null;
            }

            // The loop moves in frame steps and can end below 1. With a 0.5 fade-in and a last
            // step at 0.48, alpha would stay at 0.96.
            TextLabel.alpha = 1f;
            yield return new WaitForSeconds(showTime);
            for (float t = 0f; t < fadeOutTime; t += Time.deltaTime)
            {
                TextLabel.alpha = 1f - t / fadeOutTime;
                yield return null;
            }

            TextLabel.alpha = 0f;
        }
    }
}
