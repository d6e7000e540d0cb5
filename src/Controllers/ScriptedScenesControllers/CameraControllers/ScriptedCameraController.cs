/*
 * Switches a scripted camera, its audio listener and a fade object on or off together. It also
 * fades by changing the fade material's "_TransparencyLevel" float in coroutines that run frame by
 * frame. FadeIn moves the value from 1 to 0 and then hides the fade object. FadeOut shows the
 * object and moves the value from 0 to 1.
 */
using System.Collections;
using UnityEngine;

namespace Controllers.ScriptedScenesControllers.CameraControllers
{
    public class ScriptedCameraController : MonoBehaviour
    {
        public Camera CameraObject;
        public AudioListener CameraAudioListener;
        public GameObject CameraFadeObject;

        private Material _fadeMaterial;

        private void Awake()
        {
            // In Unity, reading Renderer.material gives this renderer its own material instance,
            // so fades here leave other objects that share the material unchanged.
            _fadeMaterial = CameraFadeObject.GetComponent<Renderer>().material;
        }

        public void TurnOn()
        {
            CameraFadeObject.SetActive(true);
            CameraObject.enabled = true;
            CameraAudioListener.enabled = true;
        }

        public void TurnOff()
        {
            CameraFadeObject.SetActive(false);
            CameraObject.enabled = false;
            CameraAudioListener.enabled = false;
        }

        public void FadeIn(float fadeTime)
        {
            StartCoroutine(FadeInCoroutine(fadeTime));
        }

        public void FadeOut(float fadeTime)
        {
            StartCoroutine(FadeOutCoroutine(fadeTime));
        }

        /// <summary>
        /// Example: with fadeTime 2, after 0.5 s t is 1.5 and the value is 0.75. On the last frame
        /// t can fall below zero, and Lerp clamps the result to 0. If fadeTime is 0 or less, the
        /// loop is skipped and only the final lines run.
        /// </summary>
        private IEnumerator FadeInCoroutine(float fadeTime)
        {
            float t = fadeTime;
            while (t > 0)
            {
                t -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
                float tr = Mathf.Lerp(0f, 1f, t / fadeTime);
               _fadeMaterial.SetFloat("_TransparencyLevel", tr);
            }

            // The value is set to exactly 0 at the end, because the per-frame steps depend on
            // deltaTime and may not land on it.
            _fadeMaterial.SetFloat("_TransparencyLevel", 0f);
            CameraFadeObject.SetActive(false);
        }
        private IEnumerator FadeOutCoroutine(float fadeTime)
        {
            // Activated before the loop so the fade object is visible while its value rises.
            CameraFadeObject.SetActive(true);
            float t = fadeTime;
            while (t > 0)
            {
                t -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
                float tr = Mathf.Lerp(1f, 0f, t / fadeTime);
                _fadeMaterial.SetFloat("_TransparencyLevel", tr);
            }

            _fadeMaterial.SetFloat("_TransparencyLevel", 1f);
        }
    }
}
