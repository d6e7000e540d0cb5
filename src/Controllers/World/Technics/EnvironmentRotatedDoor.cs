/*
 * Opens and closes a hinged door by playing legacy Animation clips, flipping an open flag on each
 * toggle. Use toggles only when the door is not restricted to remote control, while Activate
 * always toggles and is the call a remote controller makes.
 */
namespace Controllers.World.Technics
{
    using Controllers.Characters.PlayerControllers;
    using Models.Interactive.Interfaces;
    using UnityEngine;

    public class EnvironmentRotatedDoor: MonoBehaviour, IBaseInteractive
    {
        [SerializeField]
        private bool _openingFromRemoteControlOnly;
        [SerializeField]
        private bool _leftSided;
        /// <summary>
        /// Custom clip names take priority; a null or empty name falls back to the standard clip
        /// for the door's side, e.g. OpenDoorRightSide when _leftSided is false.
        /// </summary>
        [SerializeField]
        private string _customOpenAnimation;
        [SerializeField]
        private string _customCloseAnimation;

        private Animation _animation;
        private bool _isOpened;

        /// <summary>
        /// Закрепленные за дверью имена стандартных анимаций открытия и закрытия.
        /// </summary>
        private const string _openLeftSideAnimation = "OpenDoorLeftSide";
        private const string _openRightSideAnimation = "OpenDoorRightSide";
        private const string _closeLeftSideAnimation = "CloseDoorLeftSide";
        private const string _closeRightSideAnimation = "CloseDoorRightSide";

        public bool Use(PlayerViewController pvc = null)
        {
            if (!_openingFromRemoteControlOnly)
            {
                ToggleState();
            }
            return true;
        }

        public void Activate()
        {
            ToggleState();
        }

        /// <summary>
        /// Переключение состояния двери.
        /// </summary>
        private void ToggleState()
        {
            // The Animation component is fetched on the first toggle and cached.
            if (_animation == null)
            {
                _animation = GetComponent<Animation>();
            }

            if (!_isOpened)
            {
                string _playableAnim = _customOpenAnimation;
                if (string.IsNullOrEmpty(_playableAnim))
                {
                    _playableAnim = !_leftSided ? _openRightSideAnimation : _openLeftSideAnimation;
                }
                _animation.Play(_playableAnim);
                // The flag flips right after Play is called, so a second toggle during a running
                // clip plays the opposite clip at once.
                _isOpened = true;
            }
            else
            {
                string _playableAnim = _customCloseAnimation;
                if (string.IsNullOrEmpty(_playableAnim))
                {
                    _playableAnim = _leftSided ? _closeLeftSideAnimation : _closeRightSideAnimation;
                }
                _animation.Play(_playableAnim);
                _isOpened = false;
            }
        }

        public bool IsUsing()
        {
            return false;
        }
    }
}
