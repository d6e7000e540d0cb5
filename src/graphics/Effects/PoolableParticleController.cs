using Controllers;
using Models;
using UnityEngine;

namespace graphics.Effects
{
    /// <summary>
    /// A pooled one-shot particle effect, such as a bullet hit: Play shows it, and once it has
    /// played for PlayTime seconds it goes back to the pool under its key.
    /// </summary>
    public class PoolableParticleController : MonoBehaviour, IPoolObject
    {
        public float PlayTime = 1f;

        private string _poolKey;
        private ObjectPoolController _poolController;
        private ParticleSystem _particleSystem;
        private float _timeLeft;
        private bool _playing;

        /// <summary>
        /// Without a pool controller the level's pool takes the effect back.
        /// </summary>
        public void Initialize(string poolKey, ObjectPoolController poolController)
        {
            _poolKey = poolKey;
            _poolController = poolController != null ? poolController : GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController;
            _particleSystem = GetComponentInChildren<ParticleSystem>();
        }

        public void Play()
        {
            if (_particleSystem != null)
            {
                _particleSystem.Play();
            }

            _timeLeft = PlayTime;
            _playing = true;
        }

        private void Update()
        {
            if (!_playing)
            {
                return;
            }

            _timeLeft -= Time.deltaTime;
            if (_timeLeft <= 0f)
            {
                _playing = false;
                _poolController.Push(_poolKey, this);
            }
        }

        public Transform GetCachedTransform()
        {
            return transform;
        }

        public void OnObjectPulled()
        {
            if (_particleSystem != null)
            {
                _particleSystem.Stop();
            }
        }

        public void OnObjectGetFromPull()
        {
        }
    }
}
