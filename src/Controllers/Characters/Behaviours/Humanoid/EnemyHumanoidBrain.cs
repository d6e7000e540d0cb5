/*
 * Drives an enemy humanoid through a set of behaviour-tree states that all share one brain object.
 * The brain builds one instance of each state and binds it to itself. The states then talk through
 * the brain's public properties: CurrentTarget and LookAtPoint say what to act on, and
 * TargetReached and IsStuck carry the outcome of a movement. Each state follows an Enter, Update,
 * Exit cycle, and Update reports Running, Success or Failure. Movement states set the navigation
 * agent's stopping distance and speed in Enter, while the idle, rest and patrol states adjust the
 * humanoid's Interest stat in Exit.
 */
using Ai;
using Ai.BehaviorTree.State;
using Controllers.Characters.LifeForm;
using Controllers.Target;
using Controllers.World.LifeFormNavigation;
using UnityEngine;
using UnityEngine.AI;

namespace Controllers.Characters.Behaviours.Humanoid
{
    public class EnemyHumanoidBrain
    {
        public EnemyHumanoid Humanoid { get; private set; }

        /// <summary>
        /// Each state is created once, in the constructor, and reused for every activation, so
        /// per-state fields such as timers survive between activations and are re-seeded in Enter.
        /// </summary>
        public HumanoidBaseState IdleState;
        public HumanoidBaseState MoveToPointState;
        public HumanoidBaseState RunToPointState;
        public HumanoidBaseState LookAtPointState;
        public HumanoidBaseState AttackState;
        public HumanoidBaseState PatrolState;
        public HumanoidBaseState MoveToShootPositionState;
        public HumanoidBaseState SitRestState;
        public HumanoidBaseState DeadState;

        /// <summary>
        /// Read without a null check by the shoot-position and attack states, so it must be set
        /// before either of them runs.
        /// </summary>
        public ImTarget CurrentTarget { get; set; }

        public NavigationWaypoint CurrentWaypoint { get; set; }

        /// <summary>
        /// The point the look-at state turns toward; it is read on every Update, so changing it
        /// during a turn retargets the rotation.
        /// </summary>
        public Vector3 LookAtPoint { get; set; }

        public bool IsStuck { get; set; }

        /// <summary>
        /// Together with IsStuck this encodes a movement result: reached and not stuck gives
        /// Success, reached and stuck gives Failure, and not reached keeps the movement states
        /// Running.
        /// </summary>
        public bool TargetReached { get; set; }

        public bool AlertState { get; set; }

        /// <summary>
        /// Builds every state and calls Initialize on it straight away, because the states
        /// dereference the brain in Enter and Update and would fail if used before being bound.
        /// </summary>
        public EnemyHumanoidBrain(EnemyHumanoid humanoid)
        {
            Humanoid = humanoid;

            IdleState = new HumanoidIdleState();
            IdleState.Initialize(this);
            MoveToPointState = new HumanoidMoveToPointState();
            MoveToPointState.Initialize(this);
            RunToPointState = new HumanoidRunToPointState();
            RunToPointState.Initialize(this);
            LookAtPointState = new HumanoidLookAtPointState();
            LookAtPointState.Initialize(this);
            AttackState = new HumanoidAttackState();
            AttackState.Initialize(this);
            PatrolState = new HumanoidPatrolState();
            PatrolState.Initialize(this);
            MoveToShootPositionState = new HumanoidMoveToShootPositionState();
            MoveToShootPositionState.Initialize(this);
            SitRestState = new HumanoidSitRestState();
            SitRestState.Initialize(this);
            DeadState = new HumanoidDeadState();
            DeadState.Initialize(this);
        }

        public class HumanoidBaseState : BaseBehaviorState
        {
            protected EnemyHumanoidBrain _brain;

            public HumanoidBaseState()
            {

            }

            /// <summary>
            /// Stores the owning brain before running the OnInitialize hook, so overrides of the
            /// hook can already use _brain.
            /// </summary>
            public void Initialize(EnemyHumanoidBrain brain)
            {
                _brain = brain;

                OnInitialize();
            }

            protected virtual void OnInitialize()
            {

            }
        }

        public class HumanoidIdleState : HumanoidBaseState
        {
            private float _timer;

            public HumanoidIdleState() : base()
            {

            }

            /// <summary>
            /// Stops the agent and waits a random whole number of seconds: the int overload of
            /// Random.Range excludes its upper bound, so the wait is 10 to 14 seconds.
            /// </summary>
            public override void Enter()
            {
                _brain.Humanoid.SetAnimationTrigger("Idle");
                _brain.Humanoid.NavigationAgent.IsStopped = true;

                _timer = Random.Range(10, 15);
            }

            /// <summary>
            /// Counts the timer down by frame time and succeeds once it reaches zero or below; with
            /// a 12 second wait and 60 updates per second, that is after about 720 updates.
            /// </summary>
            public override BehaviourTreeStatus Update(float deltaTime)
            {
                _timer -= deltaTime;

                if (_timer <= 0)
                    return BehaviourTreeStatus.Success;

                return BehaviourTreeStatus.Running;
            }

            /// <summary>
            /// Raises Interest by a random 0.25 to 0.5 when leaving the state.
            /// </summary>
            public override void Exit()
            {
                _brain.Humanoid.ResetAnimationTrigger("Idle");
                _brain.Humanoid.Stats.Interest += Random.Range(0.25f, 0.5f);
            }
        }

        public class HumanoidSitRestState : HumanoidBaseState
        {
            private float _timer;

            public HumanoidSitRestState() : base()
            {

            }

            /// <summary>
            /// Same pattern as idle, with a sit animation and a much longer wait of 60 to 149 whole
            /// seconds.
            /// </summary>
            public override void Enter()
            {
                _brain.Humanoid.SetAnimationTrigger("Sit");
                _brain.Humanoid.NavigationAgent.IsStopped = true;

                _timer = Random.Range(60, 150);
            }

            public override BehaviourTreeStatus Update(float deltaTime)
            {
                _timer -= deltaTime;

                if (_timer <= 0)
                    return BehaviourTreeStatus.Success;

                return BehaviourTreeStatus.Running;
            }

            /// <summary>
            /// Adds the same Interest bonus as the idle state on leaving.
            /// </summary>
            public override void Exit()
            {
                _brain.Humanoid.ResetAnimationTrigger("Sit");
                _brain.Humanoid.Stats.Interest += Random.Range(0.25f, 0.5f);
            }
        }

        public class HumanoidLookAtPointState : HumanoidBaseState
        {
            public HumanoidLookAtPointState() : base()
            {

            }

            public override void Enter()
            {
                _brain.Humanoid.SetAnimationTrigger("Idle");
                _brain.Humanoid.NavigationAgent.IsStopped = true;
            }

            /// <summary>
            /// Turns toward LookAtPoint with a step of twice the frame time and succeeds on the
            /// update in which RotateToTarget reports true; this state never fails.
            /// </summary>
            public override BehaviourTreeStatus Update(float deltaTime)
            {
                if (_brain.Humanoid.NavigationAgent.RotateToTarget(_brain.LookAtPoint, 2 * deltaTime))
                    return BehaviourTreeStatus.Success;

                return BehaviourTreeStatus.Running;
            }

            public override void Exit()
            {
                _brain.Humanoid.ResetAnimationTrigger("Idle");
            }
        }

        public class HumanoidMoveToPointState : HumanoidBaseState
        {
            public HumanoidMoveToPointState() : base()
            {

            }

            /// <summary>
            /// Walks with a squared stopping distance of 1.5, about 1.22 units. Both result flags
            /// are cleared so that a result left over from an earlier movement cannot end this one
            /// at once.
            /// </summary>
            public override void Enter()
            {
                _brain.Humanoid.NavigationAgent.SqrStoppingDisnace = 1.5f;
                _brain.Humanoid.NavigationAgent.Speed = _brain.Humanoid.BasicLifeFormTemplate.WalkSpeed;
                _brain.TargetReached = false;
                _brain.IsStuck = false;
            }

            /// <summary>
            /// Nothing in this state sets TargetReached, so it runs until another writer of the
            /// brain's flags marks the movement finished, feeding the current speed to the animator
            /// meanwhile.
            /// </summary>
            public override BehaviourTreeStatus Update(float deltaTime)
            {
                if (_brain.TargetReached)
                {
                    return _brain.IsStuck ?
                        BehaviourTreeStatus.Failure : BehaviourTreeStatus.Success;
                }

                _brain.Humanoid.UpdateSpeedValueToAnimator();
                return BehaviourTreeStatus.Running;
            }

            /// <summary>
            /// Clears the animator speed value so it does not stay at the last movement value.
            /// </summary>
            public override void Exit()
            {
                _brain.Humanoid.ResetSpeedValueInAnimator();
            }
        }

        public class HumanoidRunToPointState : HumanoidBaseState
        {
            public HumanoidRunToPointState() : base()
            {

            }

            /// <summary>
            /// Same as walking, but at RunSpeed and with a squared stopping distance of 3, about
            /// 1.73 units.
            /// </summary>
            public override void Enter()
            {
                _brain.Humanoid.NavigationAgent.SqrStoppingDisnace = 3f;
                _brain.Humanoid.NavigationAgent.Speed = _brain.Humanoid.BasicLifeFormTemplate.RunSpeed;
                _brain.TargetReached = false;
                _brain.IsStuck = false;
            }

            public override BehaviourTreeStatus Update(float deltaTime)
            {
                if (_brain.TargetReached)
                {
                    return _brain.IsStuck ?
                        BehaviourTreeStatus.Failure : BehaviourTreeStatus.Success;
                }

                _brain.Humanoid.UpdateSpeedValueToAnimator();
                return BehaviourTreeStatus.Running;
            }

            public override void Exit()
            {
                _brain.Humanoid.ResetSpeedValueInAnimator();
            }
        }

        public class HumanoidMoveToShootPositionState : HumanoidBaseState
        {
            private float _timer;

            private Vector3 _shootPosition;

            public HumanoidMoveToShootPositionState() : base()
            {
            }

            /// <summary>
            /// Returns Success when the target is already visible and Running otherwise; it never
            /// returns Failure.
            /// </summary>
            public override BehaviourTreeStatus CheckEnterCondition()
            {
                if (_brain.Humanoid.CheckIfTargetVisible(_brain.CurrentTarget))
                    return BehaviourTreeStatus.Success;

                return BehaviourTreeStatus.Running;
            }

            /// <summary>
            /// Runs toward a chosen shooting point. The timer starts at 1, so the first visibility
            /// check comes one second after entering, not on the first frame.
            /// </summary>
            public override void Enter()
            {
                _brain.Humanoid.NavigationAgent.SqrStoppingDisnace = 1.5f;
                _brain.Humanoid.NavigationAgent.Speed = _brain.Humanoid.BasicLifeFormTemplate.RunSpeed;
                _timer = 1;
                _brain.TargetReached = false;
                _brain.IsStuck = false;

                FindPointToShoot();
            }

            /// <summary>
            /// Once per second, it stops as soon as the target becomes visible; otherwise it
            /// re-picks the shooting point if the current one is out of range or its line to the
            /// target is blocked. Here visibility, not arrival at the point, is what sets
            /// TargetReached. Between checks it only reports progress.
            /// </summary>
            public override BehaviourTreeStatus Update(float deltaTime)
            {
                _timer -= deltaTime;
                if (_timer <= 0)
                {
                    // Resets to a full second and discards any overshoot, so checks come at most
                    // once per update and at least one second apart.
                    _timer = 1;

                    if (_brain.Humanoid.CheckIfTargetVisible(_brain.CurrentTarget))
                    {
                        _brain.TargetReached = true;
                        _brain.IsStuck = false;
                        _brain.Humanoid.NavigationAgent.IsStopped = true;
                    }
                    else
                    {
                        if (IsShootPositionWrong())
                            FindPointToShoot();
                    }
                }

                if (_brain.TargetReached)
                {
                    return _brain.IsStuck ?
                        BehaviourTreeStatus.Failure : BehaviourTreeStatus.Success;
                }

                _brain.Humanoid.UpdateSpeedValueToAnimator();
                return BehaviourTreeStatus.Running;
            }

            public override void Exit()
            {
                _brain.Humanoid.ResetSpeedValueInAnimator();
            }

            /// <summary>
            /// Asks for a navmesh point near the target with a distance argument of 90% of
            /// AttackDistance, then 45% if that fails, and finally falls back to the target's own
            /// position; it then starts moving there. With an AttackDistance of 20, the tries are
            /// 18 and 9.
            /// </summary>
            private void FindPointToShoot()
            {
                if (!_brain.Humanoid.GetPointNearTargetOnNavmesh(out _shootPosition,
                    _brain.Humanoid.BasicLifeFormTemplate.AttackDistance * 0.9f))
                {
                    if (!_brain.Humanoid.GetPointNearTargetOnNavmesh(out _shootPosition,
                        _brain.Humanoid.BasicLifeFormTemplate.AttackDistance * 0.45f))
                    {
                        _shootPosition = _brain.CurrentTarget.CachedTransform.position;
                    }
                }

                _brain.Humanoid.MoveToPoint(_shootPosition, false);
            }

            /// <summary>
            /// The point is kept only if it lies within AttackDistanceSqr of the target's current
            /// position and NavigationAgent.Raycast from it to the target reports no hit. A target
            /// that has moved away or a blocked line makes it wrong.
            /// </summary>
            private bool IsShootPositionWrong()
            {
                NavMeshHit hit;

                var distanceSqr = (_shootPosition - _brain.CurrentTarget.CachedTransform.position).sqrMagnitude;
                if (distanceSqr <= _brain.Humanoid.BasicLifeFormTemplate.AttackDistanceSqr &&
                    !_brain.Humanoid.NavigationAgent.Raycast(_shootPosition,
                       _brain.CurrentTarget.CachedTransform.position, out hit))
                {
                    return false;
                }

                return true;
            }
        }

        public class HumanoidAttackState : HumanoidBaseState
        {
            private float _attackTimer;
            private float _attackAnimationLenght;

            public HumanoidAttackState() : base()
            {
            }

            /// <summary>
            /// Fails when the target is not visible and otherwise returns Running.
            /// </summary>
            public override BehaviourTreeStatus CheckEnterCondition()
            {
                if (!_brain.Humanoid.CheckIfTargetVisible(_brain.CurrentTarget))
                    return BehaviourTreeStatus.Failure;

                return BehaviourTreeStatus.Running;
            }

            /// <summary>
            /// Seeds the timer with a full clip length so that the first Update already meets the
            /// threshold and attacks at once.
            /// </summary>
            public override void Enter()
            {
                _brain.Humanoid.SetAnimationTrigger("Attack");
                _brain.Humanoid.NavigationAgent.IsStopped = true;
                _attackAnimationLenght = _brain.Humanoid.GetAnimationLength("Gunplay");
                _attackTimer = _attackAnimationLenght;
            }

            /// <summary>
            /// Accumulates time and attacks once per clip length, subtracting the length instead of
            /// zeroing so leftover time carries over: with a 1.2 s clip, a timer of 1.216 attacks
            /// and keeps 0.016. Loss of sight is checked only at attack time and ends the state
            /// with Failure. Otherwise the humanoid keeps turning toward the target, and the state
            /// never succeeds.
            /// </summary>
            public override BehaviourTreeStatus Update(float deltaTime)
            {
                _attackTimer += deltaTime;

                if (_attackTimer >= _attackAnimationLenght)
                {
                    if (!_brain.Humanoid.CheckIfTargetVisible(_brain.CurrentTarget))
                        return BehaviourTreeStatus.Failure;

                    _attackTimer -= _attackAnimationLenght;

                    _brain.Humanoid.AttackCurrentTarget();
                }

                _brain.Humanoid.NavigationAgent.RotateToTarget(_brain.CurrentTarget.CachedTransform.position,
                    2 * deltaTime);

                return BehaviourTreeStatus.Running;
            }

            public override void Exit()
            {
                _brain.Humanoid.ResetAnimationTrigger("Attack");
            }
        }

        public class HumanoidPatrolState : HumanoidBaseState
        {
            public HumanoidPatrolState() : base()
            {

            }

            /// <summary>
            /// Picks a walkable point from the humanoid's own position, passing 10f to
            /// FindPointToWalk, and walks there with a squared stopping distance of 4, i.e. 2
            /// units. If no point is found, both flags are set true so that the first Update
            /// reports Failure.
            /// </summary>
            public override void Enter()
            {
                _brain.Humanoid.NavigationAgent.SqrStoppingDisnace = 4f;
                _brain.Humanoid.NavigationAgent.Speed = _brain.Humanoid.BasicLifeFormTemplate.WalkSpeed;

                Vector3 point;
                if (_brain.Humanoid.FindPointToWalk(_brain.Humanoid.GetCachedTransform().position, out point, 10f))
                {
                    _brain.TargetReached = false;
                    _brain.IsStuck = false;
                    _brain.Humanoid.MoveToPoint(point, false);
                    return;
                }
                else
                {
                    _brain.TargetReached = true;
                    _brain.IsStuck = true;
                }
            }

            public override BehaviourTreeStatus Update(float deltaTime)
            {
                if (_brain.TargetReached)
                {
                    return _brain.IsStuck ?
                        BehaviourTreeStatus.Failure : BehaviourTreeStatus.Success;
                }

                _brain.Humanoid.UpdateSpeedValueToAnimator();
                return BehaviourTreeStatus.Running;
            }

            /// <summary>
            /// Lowers Interest by a random 0.1 to 0.25 on leaving.
            /// </summary>
            public override void Exit()
            {
                _brain.Humanoid.Stats.Interest -= Random.Range(0.1f, 0.25f);
                _brain.Humanoid.ResetSpeedValueInAnimator();
            }
        }

        public class HumanoidDeadState : HumanoidBaseState
        {
            private float _timer;

            public HumanoidDeadState() : base()
            {
            }

            /// <summary>
            /// Hands the body to the ragdoll: the agent is stopped before being disabled, the
            /// navigation point is cleared, and a five second timer starts.
            /// </summary>
            public override void Enter()
            {
                _brain.Humanoid.NavigationAgent.IsStopped = true;
                _brain.Humanoid.NavigationAgent.Disable();
                _brain.Humanoid.EnableRagdoll();
                _brain.Humanoid.SetCurrentNavigationPoint(null);

                _timer = 5;
            }

            /// <summary>
            /// After five seconds, swaps the body for a backpack and succeeds.
            /// </summary>
            public override BehaviourTreeStatus Update(float deltaTime)
            {
                _timer -= deltaTime;
                if (_timer <= 0)
                {
                    RemoveModelAndSpawnBag();
                    return BehaviourTreeStatus.Success;
                }

                return BehaviourTreeStatus.Running;
            }

            /// <summary>
            /// Spawns the backpack before the ragdoll is disabled and the location is told of the
            /// death, then drops it onto the surface below. The mask -5 has every bit set except
            /// bit 2, Unity's Ignore Raycast layer, and triggers are ignored. If nothing is hit
            /// within 3 units, the backpack stays where it spawned.
            /// </summary>
            void RemoveModelAndSpawnBag()
            {
                var backpack = _brain.Humanoid.SpawnBackpack();

                _brain.Humanoid.DisableRagdoll();
                _brain.Humanoid.Location.OnEnemyDead(_brain.Humanoid);

                RaycastHit hit;
                if (Physics.Raycast(new Ray(backpack.transform.position, Vector3.down),
                    out hit, 3.0f, -5, QueryTriggerInteraction.Ignore))
                {
                    backpack.transform.position = hit.point;
                    backpack.transform.up = hit.normal;
                }
            }
        }
    }
}
