using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Controllers
{
    /// <summary>
    /// Plays the game's named sounds from Resources/Sounds: effects and the atmosphere loops on
    /// sources of its own, world object sounds on the object's source.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private const string SoundsFolder = "Sounds/";

        private readonly Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();

        public static SoundManager Instance { get; private set; }

        public void Initialize()
        {
            Instance = this;
        }

        /// <summary>
        /// Starts the effect unless it is already playing.
        /// </summary>
        public void PlayGameFx(string soundName, float volume = 1f, float pitch = 1f, bool loop = false)
        {
            var source = GetSource(soundName);
            if (source.isPlaying == false)
            {
                Play(source, soundName, volume, pitch, loop);
            }
        }

        /// <summary>
        /// Starts the effect from its beginning even if it is playing.
        /// </summary>
        public void PlayGameFxForced(string soundName)
        {
            Play(GetSource(soundName), soundName, 1f, 1f, false);
        }

        public void StopGameFx(string soundName, float fadeOutTime)
        {
            Stop(soundName, fadeOutTime);
        }

        public void PlayAtmoshere(string soundName, float fadeInTime)
        {
            var source = GetSource(soundName);
            if (source.isPlaying == false)
            {
                Play(source, soundName, fadeInTime > 0f ? 0f : 1f, 1f, true);
                if (fadeInTime > 0f)
                {
                    StartCoroutine(Fade(source, 1f, fadeInTime));
                }
            }
        }

        public void StopAtmosphere(string soundName, float fadeOutTime)
        {
            Stop(soundName, fadeOutTime);
        }

        public void PlayWorldObjectSound(string soundName, AudioSource source, bool loop = false)
        {
            Play(source, soundName, source.volume, source.pitch, loop);
        }

        public void StopPlayWorldObjectSound(AudioSource source)
        {
            source.Stop();
        }

        private AudioSource GetSource(string soundName)
        {
            AudioSource source;
            if (_sources.TryGetValue(soundName, out source) == false)
            {
                source = gameObject.AddComponent<AudioSource>();
                _sources.Add(soundName, source);
            }

            return source;
        }

        private void Play(AudioSource source, string soundName, float volume, float pitch, bool loop)
        {
            source.clip = Resources.Load<AudioClip>(SoundsFolder + soundName);
            source.volume = volume;
            source.pitch = pitch;
            source.loop = loop;
            source.Play();
        }

        private void Stop(string soundName, float fadeOutTime)
        {
            AudioSource source;
            if (_sources.TryGetValue(soundName, out source) && source.isPlaying)
            {
                if (fadeOutTime > 0f)
                {
                    StartCoroutine(Fade(source, 0f, fadeOutTime));
                }
                else
                {
                    source.Stop();
                }
            }
        }

        private IEnumerator Fade(AudioSource source, float targetVolume, float time)
        {
            float startVolume = source.volume;
            for (float passed = 0f; passed < time; passed += Time.deltaTime)
            {
                source.volume = Mathf.Lerp(startVolume, targetVolume, passed / time);
                yield return null;
            }

            source.volume = targetVolume;
            if (targetVolume <= 0f)
            {
                source.Stop();
            }
        }
    }
}
