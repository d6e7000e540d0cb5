/*
 * Opens and closes a garage door by playing an Animator's OpenDoor and CloseDoor states on layer
 * 0, alternating on each Use. The garage door sound plays only when a player triggers it, so calls
 * with no player move the door silently.
 */
namespace Controllers.World.Technics
{
    using Controllers.Characters.PlayerControllers;
    using Models;
    using Models.Interactive.Interfaces;
    using UnityEngine;

    public class GarageDoorController : MonoBehaviour, IBaseInteractive
    {
        private Animator _animator;
        private bool _isOpened;

        /// <summary>
        /// Можно вызвать только один раз — дверь игрока. Открывается ключем.
        /// </summary>
        public bool OneTimeUse { get; set; }

        private void Start()
        {
            OneTimeUse = true;
            _animator = GetComponent<Animator>();
        }

        public bool Use(PlayerViewController pvc = null)
        {
            if (!_isOpened)
            {
                // A normalized time of 1 or less means the last clip may still be running.
                // Starting the opposite clip at 1 minus that time continues from the matching
                // point, e.g. 0.3 into opening starts closing at 0.7. Past 1 the clip has finished
                // and the new one starts from 0.
                AnimatorStateInfo _currentStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                if (_currentStateInfo.normalizedTime <= 1f)
                {
                    _animator.Play("OpenDoor", 0, 1f - _currentStateInfo.normalizedTime);
                }
                else
                {
                    _animator.Play("OpenDoor", 0, 0f);
                }

                if (pvc != null)
                {
                    SoundManager.Instance.PlayGameFx("garage_door");
                }
                _isOpened = true;
            }
            else
            {
                AnimatorStateInfo _currentStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                if (_currentStateInfo.normalizedTime <= 1f)
                {
                    _animator.Play("CloseDoor", 0, 1f - _currentStateInfo.normalizedTime);
                }
                else
                {
                    _animator.Play("CloseDoor", 0, 0f);
                }

                if (pvc != null)
                {
                    SoundManager.Instance.PlayGameFx("garage_door");
                }
                _isOpened = false;
            }
            return true;
        }
    }
}
