/*
 * Each ManualUpdate steers the fish toward a target point drawn from its SpawnZone, moving at a
 * fixed speed and drawing a new point once it is close. Hits lower its health, and at zero it is
 * marked dead and its object is turned off. Both pool callbacks share ResetState or the zone
 * links. The fish only moves once SpawnZone has been set.
 */
using Controllers.World.Base;
using Controllers.World.Spawn;
using Models;
using UnityEngine;

namespace Controllers.World.Underwater
{
    /// <summary>
    /// A fish of a fish zone: it swims from one random point of its zone to the next, and dies when
    /// hits take its health. Pooled: a fish taken from the pool swims again with full health.
    /// </summary>
    public class FishController : MonoBehaviour, IHitable, IPoolObject
    {
        private const float MaxHealth = 8f;
        private const float Speed = 1.5f;
        /// <summary>
        /// This is a squared distance, compared with sqrMagnitude so no square root is taken: a
        /// target counts as reached within 0.5 units.
        /// </summary>
        private const float ReachDistanceSqr = 0.25f;

        public FishSpawnZone SpawnZone { get; set; }
        public FishSpawnPlacer CurrentSpawnPlacer { get; set; }
        public bool IsDead { get; private set; }

        public Transform CachedTransform
        {
            get
            {
                if (_cachedTransform == null)
                {
                    _cachedTransform = transform;
                }
                return _cachedTransform;
            }
        }

        private Transform _cachedTransform;
        private float _currentHp;
        private Vector3 _targetPoint;
        private bool _hasTarget;

        public void Initialize(GameManager gameManager)
        {
            ResetState();
        }

        public void SetPosition(Vector3 position)
        {
            CachedTransform.position = position;
            // After a jump the old target is dropped, so the next update draws a fresh point from
            // the zone.
            _hasTarget = false;
        }

        public void ManualUpdate(float deltaTime)
        {
            if (IsDead || SpawnZone == null)
            {
                return;
            }

            if (!_hasTarget)
            {
                _targetPoint = SpawnZone.GetRandomPoint();
                _hasTarget = true;
            }

            var toTarget = _targetPoint - CachedTransform.position;
            // On reaching a point the fish does not move that frame; the next update picks the new
            // target.
            if (toTarget.sqrMagnitude <= ReachDistanceSqr)
            {
                _hasTarget = false;
                return;
            }

            // Here toTarget is longer than 0.5 units, so the facing vector is never zero.
            CachedTransform.forward = toTarget;
            // MoveTowards stops at the target rather than overshooting; at 1.5 units a second and
            // a deltaTime of 0.02, the fish moves 0.03 units.
            CachedTransform.position = Vector3.MoveTowards(CachedTransform.position, _targetPoint, Speed * deltaTime);
        }

        /// <summary>
        /// True while the fish is alive and swimming about its zone.
        /// </summary>
        public bool IsJustMoving()
        {
            return !IsDead;
        }

        public void Hit(HitMessage message)
        {
            if (IsDead)
            {
                return;
            }

            // Damage is the item's DamagePoints times the coefficient: 4 points at a coefficient
            // of 2 kills a full-health fish in one hit.
            _currentHp -= message.Item.BaseProperties.DamagePoints * message.DamageCoeff;
            if (_currentHp <= 0)
            {
                _currentHp = 0;
                IsDead = true;
                // A dead fish is gone; its placer keeps it dead.
                gameObject.SetActive(false);
            }
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Meat;
        }

        public float GetMaxHp()
        {
            return MaxHealth;
        }

        public float GetCurrentHp()
        {
            return _currentHp;
        }

        public bool NeedShowDamage()
        {
            return true;
        }

        public void SetMaxHp(float newHp)
        {
        }

        public void SetCurrentHp(float hp)
        {
            _currentHp = hp;
        }

        public bool IsAlive()
        {
            return !IsDead;
        }

        public Transform GetCachedTransform()
        {
            return CachedTransform;
        }

        public void OnObjectPulled()
        {
            // With SpawnZone cleared, ManualUpdate returns at once until a zone is assigned again.
            SpawnZone = null;
            CurrentSpawnPlacer = null;
        }

        public void OnObjectGetFromPull()
        {
            ResetState();
        }

        private void ResetState()
        {
            IsDead = false;
            _currentHp = MaxHealth;
            _hasTarget = false;
        }
    }
}
