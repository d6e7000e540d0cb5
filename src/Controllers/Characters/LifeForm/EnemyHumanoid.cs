/*
 * Armed humanoid enemy built on BasicLifeForm. OnInitialize creates the behaviour, eight unit
 * directions around a circle, and caches the ragdoll helper, attack item and weapon rest pose.
 * Each update first moves Worry up or down, then ticks the behaviour. Above 0.5 Worry with a
 * candidate nearby, a coroutine searches the finder's buffer for a visible target; below 0.1 the
 * target is dropped. In this class every target change goes through SetCurrentTarget, so the
 * behaviour gets the "current_target_changed" stimulus. Hits, alerts and aggressor notices raise
 * Worry to 1 and may pick a target, and the navigation helpers sample points on a ring.
 */
using Controllers.Characters.Behaviours.Humanoid;
using Controllers.MainManagers;
using Controllers.Target;
using Controllers.World;
using Controllers.World.Base;
using Controllers.World.LifeFormNavigation;
using Controllers.World.Locations.RebelBase;
using Models;
using Models.Items;
using System.Collections;
using System.Collections.Generic;
using Tools;
using UnityEngine;
using UnityEngine.AI;
using FactoryManager = Models.FactoryManager;

namespace Controllers.Characters.LifeForm
{
    //enemy humanoids like zombies and bandits
    public class EnemyHumanoid : BasicLifeForm
    {
        /// <summary>
        /// Needed by OnHit to warn allies and by SwitchToSelfZoneNavMeshBox, so it must be set
        /// before either runs.
        /// </summary>
        public RebelBaseLocation Location { get; set; }
        public EnemyHumanoidBehaviour Behaviour { get; private set; }

        /// <summary>
        /// Plays the gunfire loop, separate from the inherited EntityAudioSource.
        /// </summary>
        public AudioSource AudioSource;

        /// <summary>
        /// The line-of-sight check starts here rather than at the creature's root.
        /// </summary>
        public Transform RaycastPoint;

        [Header("Weapon")]
        public GameObject Weapon;

        public GameObject WeaponFireEffect;

        public ParticleSystem Tracer;

        private RagdollHelper _ragdollHelper;
        private Coroutine _fireEffectCoroutine;
        /// <summary>
        /// Starts at 0, so the first visibility scan starts at once when conditions are met, then
        /// at most once per second.
        /// </summary>
        private float _checkTargetsTimer = 0.0f;
        private Vector3 _defaultWeaponPosition, _defaultWeaponRotation;

        private ItemBase _attackItem;

        /// <summary>
        /// Unit directions in the XZ plane at 45 degree steps; _findedPoints is a scratch buffer
        /// shared by both point-finding methods and overwritten on each call.
        /// </summary>
        private readonly Vector3[] _nearPointsShift = new Vector3[8];
        private readonly Vector3[] _findedPoints = new Vector3[8];

        protected override void OnInitialize()
        {
            Behaviour = new EnemyHumanoidBehaviour(this);

            for (int i = 0; i < 8; i++)
            {
                // For example, i = 2 gives angle pi/2 and direction (1, 0, 0); i = 0 gives (0, 0,
                // 1).
                float angle = i / 8.0f * 2.0f * Mathf.PI;
                _findedPoints[i] = Vector3.zero;
                _nearPointsShift[i] = new Vector3(Mathf.Sin(angle), 0.0f, Mathf.Cos(angle));
            }

            _ragdollHelper = GetComponent<RagdollHelper>();
            _attackItem = FactoryManager.ItemBasePool.GetItem("simple_attack_item");
            // The weapon's rest pose, restored in OnRestoreFromPool.
            _defaultWeaponPosition = Weapon.transform.localPosition;
            _defaultWeaponRotation = Weapon.transform.localEulerAngles;
        }

        protected override void OnManualUpdate(float delta)
        {
            // Worry runs first, so the behaviour ticks with any target change made this frame,
            // including the first synchronous step of a started scan.
            UpdateWorry(delta);
            Behaviour.ManualUpdate(delta);
        }

        protected override void OnHit(HitMessage message)
        {
            // Hit has already applied the damage, so a killing hit only sends the death stimulus.
            if (!IsAlive())
            {
                Behaviour.ReactOnExternalStimul("on_dead");
                return;
            }

            Stats.Worry = 1.0f;

            // The attacker becomes the target only if none is set, and the location then warns
            // nearby allies about it.
            if (Behaviour.Brain.CurrentTarget == null)
            {
                SetCurrentTarget(message.Source);
                Location.NotifyNearestAlliesAboutAggressor(this, Behaviour.Brain.CurrentTarget);
            }
        }

        protected override void OnReachTarget(bool stuck)
        {
            Behaviour.Brain.IsStuck = stuck;
            Behaviour.Brain.TargetReached = true;
        }

        /// <summary>
        /// Restores the weapon pose and full stats, frees any held waypoint and resets the
        /// behaviour before reuse.
        /// </summary>
        protected override void OnRestoreFromPool()
        {
            Weapon.transform.localPosition = _defaultWeaponPosition;
            Weapon.transform.localEulerAngles = _defaultWeaponRotation;
            Stats.SetDefault();
            SetCurrentNavigationPoint(null);
            Behaviour.Reset();
        }

        public override void OnAnimationEvent(string data)
        {
            if (data == "StartShoot")
            {
                // Stops a running flash sequence so two sequences never toggle the effect at once.
                if (_fireEffectCoroutine != null)
                {
                    StopCoroutine(_fireEffectCoroutine);
                    _fireEffectCoroutine = null;
                }

                _fireEffectCoroutine = StartCoroutine(FireEffectCoroutine());

                Tracer.Play();

                SoundManager.Instance.StopPlayWorldObjectSound(AudioSource);
                SoundManager.Instance.PlayWorldObjectSound("ak47_fire_loop", AudioSource);
            }
        }

        /// <summary>
        /// Writes the ragdoll flag only when it changes state; DisableRagdoll mirrors this.
        /// </summary>
        public void EnableRagdoll()
        {
            if (_ragdollHelper.ragdolled)
            {
                return;
            }

            _ragdollHelper.ragdolled = true;
        }

        public void DisableRagdoll()
        {
            if (!_ragdollHelper.ragdolled)
            {
                return;
            }

            _ragdollHelper.ragdolled = false;
        }

        /// <summary>
        /// True when the target is inside attack range, compared squared (AttackDistanceSqr 400
        /// means 20 units), and the linecast from RaycastPoint hits nothing; triggers are ignored.
        /// </summary>
        public bool CheckIfTargetVisible(ImTarget target)
        {
            if (target != null)
            {
                Vector3 position = RaycastPoint.position;
                Vector3 targetPoint = target.CachedTransform.position;
                return (targetPoint - position).sqrMagnitude < BasicLifeFormTemplate.AttackDistanceSqr
                    && !Physics.Linecast(position, targetPoint, -5, QueryTriggerInteraction.Ignore);
            }

            return false;
        }

        /// <summary>
        /// Samples the ring of radius shift around the origin and returns a random valid point. The
        /// int Random.Range excludes pointsCount, so only filled entries are picked.
        /// </summary>
        public bool FindPointToWalk(Vector3 originPosition, out Vector3 nearPoint, float shift = 10.0f)
        {
            int pointsCount = GetNearPoints(originPosition, shift);
            if (pointsCount > 0)
            {
                nearPoint = _findedPoints[UnityEngine.Random.Range(0, pointsCount)];
                return true;
            }

            nearPoint = Vector3.zero;
            return false;
        }

        /// <summary>
        /// Builds eight ring points at the given distance around the current target. It keeps those
        /// for which NavigationAgent.Raycast from the target returns false, and returns the one
        /// closest to this creature. With no target or no such point it returns false and point
        /// stays zero.
        /// </summary>
        public bool GetPointNearTargetOnNavmesh(out Vector3 point, float distance)
        {
            point = Vector3.zero;

            if (Behaviour.Brain.CurrentTarget != null)
            {
                Vector3 targetPosition = Behaviour.Brain.CurrentTarget.CachedTransform.position;

                float minPointDistance = 0.0f;
                bool haveValidPoint = false;

                for (int i = 0; i < 8; i++)
                {
                    _findedPoints[i] = targetPosition + _nearPointsShift[i] * distance;

                    if (Terrain.activeTerrain != null)
                    {
                        float height = Terrain.activeTerrain.SampleHeight(_findedPoints[i]);

                        // Only lifts a point that is below the terrain; points above it keep their
                        // height.
                        if (height > _findedPoints[i].y)
                        {
                            _findedPoints[i].y = height;
                        }
                    }

                    if (!NavigationAgent.Raycast(targetPosition, _findedPoints[i], out var hit))
                    {
                        float pointDist = (GetCachedTransform().position - _findedPoints[i]).sqrMagnitude;

                        // The haveValidPoint test lets the first candidate win even though
                        // minPointDistance starts at 0.
                        if (!haveValidPoint || pointDist < minPointDistance)
                        {
                            haveValidPoint = true;
                            minPointDistance = pointDist;
                            point = _findedPoints[i];
                        }
                    }
                }

                return haveValidPoint;
            }

            return false;
        }

        public override void SwitchToSelfZoneNavMeshBox()
        {
            // Uses the rebel location's box instead of SelfZone, so Location must be assigned.
            SwitchNavMeshBox(Location.GetNavMeshBox(), "Walkable");
        }

        /// <summary>
        /// Frees the old waypoint's busy flag before claiming the new one; passing null only
        /// releases.
        /// </summary>
        public void SetCurrentNavigationPoint(NavigationWaypoint point)
        {
            if (Behaviour.Brain.CurrentWaypoint != null)
            {
                Behaviour.Brain.CurrentWaypoint.IsBusy = false;
            }

            Behaviour.Brain.CurrentWaypoint = point;

            if (Behaviour.Brain.CurrentWaypoint != null)
            {
                Behaviour.Brain.CurrentWaypoint.IsBusy = true;
            }
        }

        public void AttackCurrentTarget()
        {
            if (Behaviour.Brain.CurrentTarget != null)
            {
                // Damage is AttackPoints scaled by a random factor from 0.5 to 1.5; each attack
                // also adds 0.2 Worry, capped at 1.
                Behaviour.Brain.CurrentTarget.Hitable.Hit(HitMessage.Create(ThisTarget, _attackItem,
                    BasicLifeFormTemplate.AttackPoints * UnityEngine.Random.Range(0.5f, 1.5f)));
                Stats.Worry += 0.2f;
            }
        }

        /// <summary>
        /// Spawns a loot bag upright at the chest bone and fills it with the same rolls as
        /// SetDeadReward, so duplicate reward names throw here too.
        /// </summary>
        public HumanoidBackpackController SpawnBackpack()
        {
            var go = AssetResourcesManager.InstantiateFromReference("enemy_bag_prefab");
            go.transform.position = Animator.GetBoneTransform(HumanBodyBones.Chest).position;
            go.transform.up = Vector3.up;
            var ctr = go.GetComponent<HumanoidBackpackController>();
            ctr.Initialize();

            Dictionary<string, int> items = new Dictionary<string, int>();

            foreach (var reward in BasicLifeFormTemplate.DeadReward)
            {
                if (UnityEngine.Random.Range(0, 100) < reward.Chance)
                {
                    items.Add(reward.ItemName, UnityEngine.Random.Range(reward.Amount.Min, reward.Amount.Max));
                }
            }

            ctr.SetReward(items);
            return ctr;
        }

        /// <summary>
        /// Ignored when a target is already set; Worry is left unchanged in that case.
        /// </summary>
        public void ReacOnAggressor(ImTarget aggressor)
        {
            if (Behaviour.Brain.CurrentTarget == null)
            {
                Stats.Worry = 1.0f;
                SetCurrentTarget(aggressor);
            }
        }

        public void SetAlertTarget(ImTarget target)
        {
            // Alert state makes UpdateWorry return early while a target exists, so low Worry
            // cannot drop this target.
            Behaviour.Brain.AlertState = true;
            Stats.Worry = 1.0f;
            SetCurrentTarget(target);
        }

        //private methods.
        private int GetNearPoints(Vector3 originPosition, float shift = 10.0f)
        {
            // Packs each ring point found on the nav mesh, within 5 units, into _findedPoints from
            // index 0. Entries past the returned count hold stale data.
            int realPoints = 0;

            for (int i = 0; i < 8; i++)
            {
                Vector3 pos = originPosition + _nearPointsShift[i] * shift;

                if (Terrain.activeTerrain != null)
                {
                    float height = Terrain.activeTerrain.SampleHeight(pos);

                    if (height > pos.y)
                    {
                        pos.y = height;
                    }
                }

                if (NavigationAgent.GetPointOnNavMesh(pos, out Vector3 finded, 5.0f))
                {
                    _findedPoints[realPoints] = finded;
                    realPoints++;
                }
            }

            return realPoints;
        }

        private void UpdateWorry(float deltaTime)
        {
            if (Behaviour.Brain.AlertState && Behaviour.Brain.CurrentTarget != null)
            {
                return;
            }

            // Rates are per second: near a target, Worry climbs from 0 past 0.5 in 2.5 s. Alone,
            // it falls from 1.0 below 0.1 in about 25.7 s (0.9 / 0.035).
            Stats.Worry += (TargetFinder.HasNearTarget ? 0.20f : -0.035f) * deltaTime;

            if (Stats.Worry > 0.5f)
            {
                if (Behaviour.Brain.CurrentTarget == null && TargetFinder.HasNearTarget)
                {
                    _checkTargetsTimer -= deltaTime;

                    if (_checkTargetsTimer <= 0.0f)
                    {
                        // Throttles scans to one per second while the conditions hold.
                        _checkTargetsTimer = 1.0f;
                        StartCoroutine(CheckTargetsVisibleCoroutine());
                    }
                }
            }
            else if (Stats.Worry < 0.1f && Behaviour.Brain.CurrentTarget != null)
            {
                // Calm enough: the chase is abandoned.
                SetCurrentTarget(null);
            }
        }

        //just because we need send event
        private void SetCurrentTarget(ImTarget target)
        {
            Behaviour.Brain.CurrentTarget = target;
            Behaviour.ReactOnExternalStimul("current_target_changed");
        }

        /// <summary>
        /// Three flashes, each 0.067 s on and 0.067 s off, about 0.335 s in all. Each flash adds a
        /// random roll of up to 180 degrees about local Z, so the rotations add up.
        /// </summary>
        private IEnumerator FireEffectCoroutine()
        {
            WeaponFireEffect.transform.Rotate(new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(0.0f, 180.0f)), Space.Self);
            WeaponFireEffect.SetActive(true);
            yield return new WaitForSeconds(0.067f);
            WeaponFireEffect.SetActive(false);
            yield return new WaitForSeconds(0.067f);
            WeaponFireEffect.transform.Rotate(new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(0.0f, 180.0f)), Space.Self);
            WeaponFireEffect.SetActive(true);
            yield return new WaitForSeconds(0.067f);
            WeaponFireEffect.SetActive(false);
            yield return new WaitForSeconds(0.067f);
            WeaponFireEffect.transform.Rotate(new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(0.0f, 180.0f)), Space.Self);
            WeaponFireEffect.SetActive(true);
            yield return new WaitForSeconds(0.067f);
            WeaponFireEffect.SetActive(false);
        }

        private IEnumerator CheckTargetsVisibleCoroutine()
        {
            // Tests one buffered target per frame and stops at the first visible one; the count is
            // read again each pass, since the buffer can change between frames.
            for (int i = 0; i < TargetFinder.FindedTargetsCount; i++)
            {
                if (CheckIfTargetVisible(TargetFinder.TargetsBuffer[i]))
                {
                    SetCurrentTarget(TargetFinder.TargetsBuffer[i]);
                    break;
                }

                yield return new WaitForEndOfFrame();
            }
        }
    }
}
