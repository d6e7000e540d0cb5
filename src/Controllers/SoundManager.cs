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

        /// <summary>
        /// The fade each source is in, so that a new fade of the source takes its place.
        /// </summary>
        private readonly Dictionary<AudioSource, Coroutine> _fades = new Dictionary<AudioSource, Coroutine>();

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

        /// <summary>
        /// Starts the loop unless it is playing; a loop still fading out fades back in.
        /// </summary>
        public void PlayAtmoshere(string soundName, float fadeInTime)
        {
            var source = GetSource(soundName);
            if (source.isPlaying == false)
            {
                Play(source, soundName, 0f, 1f, true);
                FadeTo(source, 1f, fadeInTime);
            }
            else if (_fades.ContainsKey(source))
            {
                FadeTo(source, 1f, fadeInTime);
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
                FadeTo(source, 0f, fadeOutTime);
            }
        }

        /// <summary>
        /// Ends the source's fade that runs, then fades to the volume in the time given, or sets it
        /// at once; a source faded to nothing stops.
        /// </summary>
        private void FadeTo(AudioSource source, float targetVolume, float time)
        {
            Coroutine fade;
            if (_fades.TryGetValue(source, out fade))
            {
                StopCoroutine(fade);
                _fades.Remove(source);
            }

            if (time > 0f)
            {
                _fades[source] = StartCoroutine(Fade(source, targetVolume, time));
                return;
            }

            source.volume = targetVolume;
            if (targetVolume <= 0f)
            {
                source.Stop();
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

            _fades.Remove(source);
            source.volume = targetVolume;
            if (targetVolume <= 0f)
            {
                source.Stop();
            }
        }
    }
}
