/*
 * Holds the predator's shared AI context: its body, current target, movement flags and one
 * reusable instance of each behaviour state. Each state binds to this brain through `Initialize`
 * and reads or writes the brain's `TargetReached`, `IsStuck` and `CurrentTarget` to tell the
 * behaviour tree when it is done. The movement states start navigation on `Enter` and then poll
 * `TargetReached`, turning `IsStuck` into Failure. Idle and random-walk states push Interest up
 * and down, which makes the tree alternate between them.
 */
using Ai;
using Ai.BehaviorTree.State;
using Controllers.Characters.LifeForm;
using Controllers.Target;
using UnityEngine;

namespace Controllers.Characters.Behaviours.Predator
{
    public class PredatorBrain
    {
        /// <summary>
        /// `Initialize` must be called before any other state method, because every override
        /// dereferences `_brain`.
        /// </summary>
        public class PredatorBaseState : BaseBehaviorState
        {
            protected PredatorBrain _brain;

            public void Initialize(PredatorBrain brain)
            {
                _brain = brain;
                OnInitialize();
            }
            
            protected virtual void OnInitialize()
            {
                
            }
        }
        
        
        public class PredatorIdleState : PredatorBaseState
        {
            private float _timer;

            public override void Enter()
            {
                _brain.Predator.SetAnimationTrigger("Idle");
                _brain.Predator.NavigationAgent.IsStopped = true;
                // Unity's integer `Random.Range` excludes its maximum, so the idle lasts a whole
                // number of seconds from 3 to 9.
                _timer = Random.Range(3, 10);
            }

            public override BehaviourTreeStatus Update(float deltaTime)
            {
                _timer -= deltaTime;
                if (_timer <= 0)
                    return BehaviourTreeStatus.Success;
                return BehaviourTreeStatus.Running;
            }

            public override void Exit()
            {
                _brain.Predator.ResetAnimationTrigger("Idle");
                // Raises Interest by 0.25–0.5, which is enough to lift any value from 0 up to the
                // 0.25 idle threshold, so the next pass wanders instead of idling again.
                _brain.Predator.Stats.Interest += Random.Range(0.25f,0.5f);
            }
        }

        public class PredatorMoveToPointState : PredatorBaseState
        {
            public override void Enter()
            {
                // A squared stopping distance of 4 means the agent stops within 2 units of the
                // point.
                _brain.Predator.NavigationAgent.SqrStoppingDisnace = 4f;
                _brain.Predator.NavigationAgent.Speed = _brain.Predator.BasicLifeFormTemplate.WalkSpeed;
                _brain.Predator.SetAnimationTrigger("Walk");
                
                _brain.TargetReached = false;
                _brain.IsStuck = false;
            }

            public override BehaviourTreeStatus Update(float deltaTime)
            {
                // These flags are reset on `Enter` and are set to true elsewhere when navigation
                // ends. Once `TargetReached` is true, a stuck agent reports Failure and any other
                // agent reports Success.
                if(_brain.TargetReached)
                    return _brain.IsStuck ? BehaviourTreeStatus.Failure : BehaviourTreeStatus.Success;
                
                return BehaviourTreeStatus.Running;
            }

            public override void Exit()
            {
                _brain.Predator.ResetAnimationTrigger("Walk");
            }
        }
        
        public class PredatorMoveToTargetState : PredatorBaseState
        {
            private float _updateTimer;
            
            /// <summary>
            /// Reports Running while the target is beyond attack range, Success if it is already
            /// inside it, and Failure when there is no target. Together with the melee state's
            /// check, this splits the distance at exactly `AttackDistanceSqr`.
            /// </summary>
            public override BehaviourTreeStatus CheckEnterCondition()
            {
                if (_brain.CurrentTarget != null)
                {
                    var sqrDistance = (_brain.Predator.GetCachedTransform().position - _brain.CurrentTarget.CachedTransform.position)
                        .sqrMagnitude;
                    if (sqrDistance > _brain.Predator.BasicLifeFormTemplate.AttackDistanceSqr)
                        return BehaviourTreeStatus.Running;
                    return BehaviourTreeStatus.Success;
                }

                return BehaviourTreeStatus.Failure;
            }

            public override void Enter()
            {
                _brain.Predator.SetAnimationTrigger("Run");
                // Stopping at 80% of the squared attack distance places the predator inside attack
                // range. With an attack distance of 3, the squared value is 9, the stopping value
                // is 7.2, and the agent stops about 2.68 units away.
                _brain.Predator.NavigationAgent.SqrStoppingDisnace = _brain.Predator.BasicLifeFormTemplate.AttackDistanceSqr * 0.8f;
                _brain.Predator.NavigationAgent.Speed = _brain.Predator.BasicLifeFormTemplate.RunSpeed;
                
                MoveToTarget();
            }

            public override BehaviourTreeStatus Update(float deltaTime)
            {
                if (_brain.TargetReached)
                    return _brain.IsStuck ? BehaviourTreeStatus.Failure : BehaviourTreeStatus.Success;
                
                _updateTimer -= deltaTime;
                if (_updateTimer <= 0)
                {
                    MoveToTarget();
                }
                return BehaviourTreeStatus.Running;
            }

            public override void Exit()
            {
                _brain.Predator.ResetAnimationTrigger("Run");
            }

            private void MoveToTarget()
            {
                if (_brain.CurrentTarget != null)
                {
                    _brain.TargetReached = false;
                    _brain.IsStuck = false;
                    _brain.Predator.MoveToPoint(_brain.CurrentTarget.CachedTransform.position, true);
                    // A squared distance of 225 is 15 units. Farther targets are re-pathed every
                    // second and nearer ones every 0.1 s, so the chase tracks a moving target
                    // closely only at short range.
                    _updateTimer = (_brain.Predator.NavigationAgent.SqrDistanceToTarget > 225f) ? 1f : 0.1f;
                }
                else
                {
                    // Losing the target mid-chase counts as reached and not stuck, so `Update`
                    // returns Success rather than running forever.
                    _brain.TargetReached = true;
                    _brain.IsStuck = false;
                }
            }
        }

        public class PredatorMeleeAttackState : PredatorBaseState
        {
            private float _waitTimer;
            
            /// <summary>
            /// Entry is allowed only within attack range, using the same squared distance that the
            /// move-to-target check uses for its boundary.
            /// </summary>
            public override BehaviourTreeStatus CheckEnterCondition()
            {
                if (_brain.CurrentTarget != null)
                {
                    var sqrDistance = (_brain.Predator.GetCachedTransform().position - _brain.CurrentTarget.CachedTransform.position)
                        .sqrMagnitude;
                    if (sqrDistance <= _brain.Predator.BasicLifeFormTemplate.AttackDistanceSqr)
                        return BehaviourTreeStatus.Running;
                    
                    return BehaviourTreeStatus.Failure;
                }

                return BehaviourTreeStatus.Failure;
            }

            public override void Enter()
            {
                _brain.Predator.SetAnimationTrigger("Attack");
                _waitTimer = 1f;
                // Damage is applied once on each entry. The one-second timer then paces repeated
                // strikes through the attack loop.
                _brain.Predator.MakeDamageToCurrentTarget();
            }

            public override BehaviourTreeStatus Update(float deltaTime)
            {
                _waitTimer -= deltaTime;
                if (_waitTimer <= 0)
                {
                    return BehaviourTreeStatus.Success;
                }

                return BehaviourTreeStatus.Running;
            }

            public override void Exit()
            {
                _brain.Predator.ResetAnimationTrigger("Attack");
            }
        }

        public class PredatorWalkToRandomPointState : PredatorBaseState
        {
            private readonly Vector3[] _nearPointsShift = new Vector3[8];
            private readonly Vector3[] _findedPoints = new Vector3[8];

            protected override void OnInitialize()
            {
                for (int i = 0; i < 8; i++)
                {
                    // Builds 8 unit directions 45° apart on the XZ plane. For example, i = 2 gives
                    // an angle of π/2 and the direction (1, 0, 0).
                    var angle = (i / 8f) * 2 * Mathf.PI;
                    _nearPointsShift[i] = new Vector3(Mathf.Sin(angle), 0, Mathf.Cos(angle));
                }
            }

            public override void Enter()
            {
                _brain.Predator.NavigationAgent.SqrStoppingDisnace = 4f;
                _brain.Predator.NavigationAgent.Speed = _brain.Predator.BasicLifeFormTemplate.WalkSpeed;
                _brain.Predator.SetAnimationTrigger("Walk");
                if (FindPointToWalk(out var point))
                {
                    _brain.TargetReached = false;
                    _brain.IsStuck = false;
                    _brain.Predator.MoveToPoint(point);
                }
                else
                {
                    // With no reachable point, the walk is marked both reached and stuck, so the
                    // first `Update` returns Failure.
                    _brain.TargetReached = true;
                    _brain.IsStuck = true;
                }
            }

            public override BehaviourTreeStatus Update(float deltaTime)
            {
                if (_brain.TargetReached)
                    return _brain.IsStuck ? BehaviourTreeStatus.Failure : BehaviourTreeStatus.Success;
                return BehaviourTreeStatus.Running;
            }

            public override void Exit()
            {
                // Lowers Interest by 0.1–0.25 after each walk, gradually bringing it back below
                // the idle threshold.
                _brain.Predator.Stats.Interest -= Random.Range(0.1f, 0.25f);
                _brain.Predator.ResetAnimationTrigger("Walk");
            }

            private bool FindPointToWalk(out Vector3 nearPoint, float shift = 10f)
            {
                var predatorPosition = _brain.Predator.NavigationAgent.CachedTransform.position;
                var findPointsCount = 0;
                for (var i = 0; i < 8; i++)
                {
                    var walkPoint = predatorPosition + _nearPointsShift[i] * shift;
                    if (Terrain.activeTerrain != null)
                    {
                        // The candidate is raised to the terrain surface, never lowered, so
                        // candidates do not start underground on slopes.
                        float y = Terrain.activeTerrain.SampleHeight(walkPoint);
                        if (y > walkPoint.y)
                            walkPoint.y = y;
                    }
                    if (_brain.Predator.HasZone())
                    {
                        // With a zone, a candidate is kept only if it lies within 5 units of the
                        // navmesh, and the snapped position is what gets stored.
                        if (_brain.Predator.NavigationAgent.GetPointOnNavMesh(walkPoint, out walkPoint, 5f))
                        {
                            _findedPoints[findPointsCount] = walkPoint;
                            findPointsCount++;
                        }
                    }
                    else
                    {
                        // Without a zone, a ray is cast downward from 5 units above the candidate
                        // over 30 units, and only hits on terrain colliders count, which excludes
                        // props and other objects.
                        if (Physics.Raycast(new Ray(walkPoint + new Vector3(0, 5, 0), Vector3.down), out var hit, 30))
                        {
                            if (hit.collider.gameObject.GetComponent<TerrainCollider>() != null)
                            {
                                _findedPoints[findPointsCount] = hit.point;
                                findPointsCount++;
                            }
                        }
                    }
                }

                if (findPointsCount > 0)
                {
                    // The predator picks randomly among the candidates that passed, up to 8 points
                    // lying 10 units away.
                    nearPoint = _findedPoints[Random.Range(0, findPointsCount)];
                    return true;
                }
                nearPoint = Vector3.zero;
                return false;
            }
        }

        public class PredatorDeadState : PredatorBaseState
        {
            public override void Enter()
            {
                _brain.Predator.SetAnimationTrigger("Death");
                _brain.Predator.NavigationAgent.IsStopped = true;
                _brain.Predator.NavigationAgent.Disable();
                _brain.Predator.SetDeadReward();
            }

            public override BehaviourTreeStatus Update(float deltaTime)
            {
                // Never finishes, so the death branch stays active until the tree is reset.
                return BehaviourTreeStatus.Running;
            }
        }
        
        /// <summary>
        /// Each state is initialized right after it is created. This binds `_brain` and lets the
        /// random-walk state build its direction table before any `Enter` call.
        /// </summary>
        public PredatorBrain(PredatorAnimal predator)
        {
            Predator = predator;
            
            IdleState = new PredatorIdleState();
            IdleState.Initialize(this);
            
            WalkToRandomPointState = new PredatorWalkToRandomPointState();
            WalkToRandomPointState.Initialize(this);
            
            MoveToTargetState = new PredatorMoveToTargetState();
            MoveToTargetState.Initialize(this);
            
            MeleeAttack = new PredatorMeleeAttackState();
            MeleeAttack.Initialize(this);
            
            DeadState = new PredatorDeadState();
            DeadState.Initialize(this);

            MoveToPoint = new PredatorMoveToPointState();
            MoveToPoint.Initialize(this);
        }
        
        public PredatorAnimal Predator { get; private set; }
        public ImTarget CurrentTarget { get; set; }

        public PredatorBaseState IdleState { get; private set; }
        public PredatorBaseState WalkToRandomPointState { get; private set; }
        public PredatorBaseState MoveToTargetState { get; private set; }
        public PredatorBaseState MeleeAttack { get; private set; }
        public PredatorBaseState DeadState { get; private set; }
        public PredatorBaseState MoveToPoint { get; private set; }

        /// <summary>
        /// These flags are shared by all states and by the behaviour-tree lambdas. The movement
        /// states clear `TargetReached` and `IsStuck` when they start, and `NeedBackToZone` is set
        /// when a chase fails and cleared after the return trip.
        /// </summary>
        public bool IsStuck;
        public bool TargetReached;
        public bool NeedBackToZone;
    }
}
