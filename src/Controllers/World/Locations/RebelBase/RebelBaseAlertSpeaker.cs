/*
 * Interactive alarm for a rebel base. Each use toggles a looping alarm sound and a light pulsing
 * between red and white, and switches the location's alert on or off to match.
 */
using Controllers.Characters.PlayerControllers;
using Models.Interactive.Interfaces;
using DG.Tweening;
using UnityEngine;

namespace Controllers.World.Locations.RebelBase
{
    public class RebelBaseAlertSpeaker: MonoBehaviour, IBaseInteractive
    {
        public AudioSource AlertAudioSource;
        public Light PointLight;
        
        private RebelBaseLocation _location;
        private bool _activated;
        
        public void Initialize(RebelBaseLocation location)
        {
            _location = location;
        }
        
        public bool Use(PlayerViewController pvc = null)
        {
            SwitchState();
            // Use always reports success.
            return true;
        }

        /// <summary>
        /// Resets sound, tween and light without notifying the location; RebelBaseLocation calls it
        /// on deactivation after clearing its own alert flag.
        /// </summary>
        public void ForceStop()
        {
            _activated = false;
            PointLight.DOKill();
            PointLight.enabled = false;
            SoundManager.Instance.StopPlayWorldObjectSound(AlertAudioSource);
        }
        
        private void SwitchState()
        {
            _activated = !_activated;
            if (_activated)
            {
                SoundManager.Instance.PlayWorldObjectSound("alarm_sound", AlertAudioSource,true);
                PointLight.enabled = true;
                PointLight.color = Color.red;
                // A loop count of -1 repeats the yoyo until DOKill stops it.
                PointLight.DOColor(Color.white, 0.5f).SetLoops(-1, LoopType.Yoyo);
                _location.EnableAlert();
            }
            else
            {
                SoundManager.Instance.StopPlayWorldObjectSound(AlertAudioSource);
                PointLight.DOKill();
                PointLight.enabled = false;
                _location.DisableAlert();
            }
        }
    }
}
