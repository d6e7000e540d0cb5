using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Controllers.World.Water
{
    /// <summary>
    /// A body of water: a trigger box whose top is the surface. The player in it swims, and is
    /// under water while the eyes are below the surface; other swimmers are told when they enter
    /// and leave.
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class WaterVolumeController : MonoBehaviour
    {
        public bool FreshWater;
        public GameObject WaterMesh;

        private BoxCollider _volume;
        private PlayerViewController _player;
        private bool _playerUnderWater;
        private int _waterQuality;

        public void Initialize()
        {
            _volume = GetComponent<BoxCollider>();
        }

        /// <summary>
        /// The graphics preset's water quality; the water here is not drawn, so it is only kept.
        /// </summary>
        public void SetWaterQuality(int quality)
        {
            _waterQuality = quality;
        }

        public void EnableWaterMesh(bool enable)
        {
            if (WaterMesh != null)
            {
                WaterMesh.SetActive(enable);
            }
        }

        private void Awake()
        {
            Initialize();
        }

        private void OnTriggerEnter(Collider other)
        {
            var player = other.GetComponent<PlayerViewController>();
            if (player != null && player.Initialized)
            {
                _player = player;
                _playerUnderWater = false;
                player.SetWaterVolume(this);
            }

            var swimming = other.GetComponent<ISwimming>();
            if (swimming != null)
            {
                swimming.OnInWaterState(this);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            var player = other.GetComponent<PlayerViewController>();
            if (player != null && player == _player)
            {
                _player = null;
                player.SetWaterVolume(null);
            }

            var swimming = other.GetComponent<ISwimming>();
            if (swimming != null)
            {
                swimming.OnLeftWaterState();
            }
        }

        private void Update()
        {
            if (_player == null)
            {
                return;
            }

            bool underWater = _player.PlayerMovementController.CameraPivot.position.y < _volume.bounds.max.y;
            if (underWater != _playerUnderWater)
            {
                _playerUnderWater = underWater;
                _player.SetUnderwaterMode(underWater);
            }
        }
    }
}
