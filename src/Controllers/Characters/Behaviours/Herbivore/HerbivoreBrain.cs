/*
 * Holds the per-animal state objects that a herbivore's behaviour tree runs: idling, walking to a
 * set or random point, fleeing from a target, and dying. Every state reaches the animal and its
 * navigation agent through the shared HerbivoreBrain. The movement states coordinate through its
 * TargetReached and IsStuck flags: a state starts a move and clears both flags, then reports
 * Running until TargetReached is set. At that point it returns Failure if IsStuck is also set and
 * Success otherwise. Idling and random walking push the animal's Interest stat in opposite
 * directions.
 */
using UnityEngine;
using Ai;
using Ai.BehaviorTree.State;
using Controllers.Characters.LifeForm;
using Controllers.Target;

namespace Controllers.Characters.Behaviours.Herbivore
{
    public class HerbivoreBrain
    {
        /// <summary>
        /// Base for all herbivore states; Initialize must run before Enter, since every state reads
        /// the animal through _brain.
        /// </summary>
        public class BaseHerbivoreState : BaseBehaviorState
        {
            protected HerbivoreBrain _brain;

            public void Initialize(HerbivoreBrain brain)
            {
                _brain = brain;
                // Runs after _brain is set so subclasses can set up per-instance data that needs
                // the brain.
                OnInitialize();
            }

            protected virtual void OnInitialize()
            {
                
            }         
        }

        public class HerbivoreIdleState : BaseHerbivoreState
        {
            /// <summary>
            /// Seconds of idling left; reset on each Enter because one instance is reused every
            /// time the state is entered.
            /// </summary>
            private float _timer;

            public override void Enter()
            {
                _brain.Herbivore.SetAnimationTrigger("Idle");
                _brain.Herbivore.NavigationAgent.IsStopped = true;
                // The int overload excludes the upper bound, so idling lasts a whole number of
                // seconds from 3 to 9.
                _timer = Random.Range(3, 10);
            }

            public override BehaviourTreeStatus Update(float deltaTime)
            {
                _timer -= deltaTime;
                if (_timer <= 0)
                {
                    return BehaviourTreeStatus.Success;
                }
                return BehaviourTreeStatus.Running;
            }

            public override void Exit()
            {
                _brain.Herbivore.ResetAnimationTrigger("Idle");
                // Idling raises Interest by 0.25 to 0.5, while a random walk lowers it by 0.1 to
                // 0.25 on exit.
                _brain.Herbivore.Stats.Interest += Random.Range(0.25f, 0.5f);
            }
        }

        /// <summary>
        /// Does not choose a destination itself: the move must already be issued, and this state
        /// only prepares the agent and waits for the shared flags.
        /// </summary>
        public class HerbivoreMoveToPointState : BaseHerbivoreState
        {
            public override void Enter()
            {
                _brain.Herbivore.NavigationAgent.SqrStoppingDisnace = 4f;
                _brain.Herbivore.NavigationAgent.Speed = _brain.Herbivore.BasicLifeFormTemplate.WalkSpeed;
                _brain.Herbivore.SetAnimationTrigger("Walk");
                // Clearing both flags here keeps a result left over from an earlier move from
                // ending this one at once.
                _brain.TargetReached = false;
                _brain.IsStuck = false;
            }

            public override BehaviourTreeStatus Update(float deltaTime)
            {
                if (_brain.TargetReached)
                {
                    return _brain.IsStuck ? BehaviourTreeStatus.Failure : BehaviourTreeStatus.Success;
                }
                return BehaviourTreeStatus.Running;
            }

            public override void Exit()
            {
                _brain.Herbivore.ResetAnimationTrigger("Walk");
            }
        }

        /// <summary>
        /// Flees from CurrentTarget in legs of 10 to 15 units, choosing a new leg each time one is
        /// reached for as long as the target is still set.
        /// </summary>
        public class HerviboreAvoidTargetState : BaseHerbivoreState
        {
            public override void Enter()
            {
                _brain.Herbivore.NavigationAgent.SqrStoppingDisnace = 4f;
                _brain.Herbivore.NavigationAgent.Speed = _brain.Herbivore.BasicLifeFormTemplate.RunSpeed;
                _brain.Herbivore.SetAnimationTrigger("Run");
                FindPointToAvoid();
            }

            public override BehaviourTreeStatus Update(float deltaTime)
            {
                if (_brain.TargetReached)
                {
                    if (_brain.CurrentTarget != null)
                    {
                        // The target is still present, so run another leg away from its current
                        // position instead of finishing.
                        FindPointToAvoid();
                    }
                    else
                    {
                        // The target is gone, either cleared elsewhere or by FindPointToAvoid when
                        // no escape point was found, in which case IsStuck turns this into
                        // Failure.
                        return _brain.IsStuck ? BehaviourTreeStatus.Failure : BehaviourTreeStatus.Success;
                    }
                }
                return BehaviourTreeStatus.Running;
            }

            public override void Exit()
            {
                _brain.Herbivore.ResetAnimationTrigger("Run");
            }

            /// <summary>
            /// Picks a point directly away from the target and starts running to it. For example,
            /// with the animal at (0,0,0) and the target at (5,0,0), dir is (-1,0,0) and the point
            /// lands between (-10,0,0) and (-15,0,0). CurrentTarget is read without a null check,
            /// so a target must be set before this runs.
            /// </summary>
            private void FindPointToAvoid()
            {
                Vector3 nearPoint;

                Vector3 dir = _brain.Herbivore.GetCachedTransform().position - _brain.CurrentTarget.CachedTransform.position;
                dir = dir.normalized;
                nearPoint = _brain.Herbivore.GetCachedTransform().position + dir * Random.Range(10f,15f);

                if (Terrain.activeTerrain != null)
                {
                    float height = Terrain.activeTerrain.SampleHeight(nearPoint);
                    // Raise the point to the terrain surface only when it lies below it, so the
                    // navmesh search starts near ground level.
                    if (height > nearPoint.y)
                    {
                        nearPoint.y = height;
                    }
                }

                // Snap to the navmesh within 10 units; failing that, any point inside the animal's
                // own zone is used instead.
                if (!_brain.Herbivore.NavigationAgent.GetPointOnNavMesh(nearPoint, out nearPoint, 10f))
                {
                    if (!_brain.Herbivore.SelfZone.GetPointInside(out nearPoint))
                    {
                        // No reachable point at all: mark the move finished and stuck and drop the
                        // target, so the next Update returns Failure.
                        _brain.TargetReached = true;
                        _brain.IsStuck = true;
                        _brain.CurrentTarget = null;
                        return;
                    }
                }

                _brain.TargetReached = false;
                _brain.IsStuck = false;
                _brain.Herbivore.MoveToPoint(nearPoint, true);
            }
        }

        /// <summary>
        /// Walks to one of up to eight reachable points spaced evenly around the animal.
        /// </summary>
        public class HerviboreWalkToRandomPointState : BaseHerbivoreState
        {
            /// <summary>
            /// Unit directions in the XZ plane 45 degrees apart, built once in OnInitialize: index
            /// 0 is (0,0,1) and index 2 is (1,0,0).
            /// </summary>
            private readonly Vector3[] _nearPointsShift = new Vector3[8];
            
            /// <summary>
            /// Reused buffer; only the first pointsCount entries from the latest FindPointToWalk
            /// call are valid.
            /// </summary>
            private readonly Vector3[] _findedPoints = new Vector3[8];

            protected override void OnInitialize()
            {
                for (int i = 0; i < 8; i++)
                {
                    float angle = i / 8f * 2.0f * Mathf.PI;
                    _nearPointsShift[i] = new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle));
                }
            }

            public override void Enter()
            {
                _brain.Herbivore.NavigationAgent.SqrStoppingDisnace = 4f;
                _brain.Herbivore.NavigationAgent.Speed = _brain.Herbivore.BasicLifeFormTemplate.WalkSpeed;
                _brain.Herbivore.SetAnimationTrigger("Walk");

                if (FindPointToWalk(out Vector3 nearPoint))
                {
                    _brain.TargetReached = false;
                    _brain.IsStuck = false;
                    _brain.Herbivore.MoveToPoint(nearPoint, false);
                }
                else
                {
                    // No candidate was found, so the flags are set and the first Update reports
                    // Failure without the animal moving.
                    _brain.TargetReached = true;
                    _brain.IsStuck = true;
                }
            }

            public override BehaviourTreeStatus Update(float deltaTime)
            {
                if (_brain.TargetReached)
                {
                    return _brain.IsStuck ? BehaviourTreeStatus.Failure : BehaviourTreeStatus.Success;
                }

                return BehaviourTreeStatus.Running;
            }

            public override void Exit()
            {
                _brain.Herbivore.Stats.Interest -= Random.Range(0.1f, 0.25f);
                _brain.Herbivore.ResetAnimationTrigger("Walk");
            }

            /// <summary>
            /// Casts the eight directions shift units out (10 by default), lifts each to the
            /// terrain, keeps those the agent finds on the navmesh within 5 units, then picks one
            /// of the kept points at random.
            /// </summary>
            private bool FindPointToWalk(out Vector3 nearPoint, float shift = 10f)
            {
                Vector3 center = _brain.Herbivore.NavigationAgent.CachedTransform.position;
                int pointsCount = 0;

                for (int i = 0; i < 8; i++)
                {
                    Vector3 point = center + _nearPointsShift[i] * shift;
                    if (Terrain.activeTerrain != null)
                    {
                        float height = Terrain.activeTerrain.SampleHeight(point);
                        if (height > point.y)
                        {
                            point.y = height;
                        }
                    }
                    if (_brain.Herbivore.NavigationAgent.GetPointOnNavMesh(point, out point, 5f))
                    {
                        _findedPoints[pointsCount] = point;
                        pointsCount++;
                    }
                }

                if (pointsCount > 0)
                {
                    // The float-free int overload excludes pointsCount, so the index always falls
                    // on a filled slot.
                    nearPoint = _findedPoints[Random.Range(0, pointsCount)];
                    return true;
                }
                nearPoint = Vector3.zero;
                return false;
            }

        }

        public class HerbivoreDeadState : BaseHerbivoreState
        {
            public override void Enter()
            {
                _brain.Herbivore.SetAnimationTrigger("Death");
                _brain.Herbivore.NavigationAgent.IsStopped = true;
                _brain.Herbivore.NavigationAgent.Disable();
                _brain.Herbivore.SetDeadReward();
            }

            public override BehaviourTreeStatus Update(float deltaTime)
            {
                // Never completes, so the tree stays in this state once it is entered.
                return BehaviourTreeStatus.Running;
            }
        }
                
        /// <summary>
        /// Each state is created once and bound to this brain before use; the same instances are
        /// reused on every entry.
        /// </summary>
        public HerbivoreBrain(HerbivoreAnimal herbivore)
        {
            Herbivore = herbivore;
            DeadState = new HerbivoreDeadState();
            DeadState.Initialize(this);
            IdleState = new HerbivoreIdleState();
            IdleState.Initialize(this);
            MoveToPoint = new HerbivoreMoveToPointState();
            MoveToPoint.Initialize(this);
            WalkToRandomPointState = new HerviboreWalkToRandomPointState();
            WalkToRandomPointState.Initialize(this);
            AvoidTargetState = new HerviboreAvoidTargetState();
            AvoidTargetState.Initialize(this);
        }   
        public HerbivoreAnimal Herbivore { get; private set; }
        /// <summary>
        /// Read by the avoid state as the thing to flee from; that state clears it when no escape
        /// point exists.
        /// </summary>
        public ImTarget CurrentTarget { get; set; }

        /// <summary>
        /// Only meaningful once TargetReached is true: it turns a finished move into Failure.
        /// </summary>
        public bool IsStuck { get; set; }

        public bool TargetReached { get; set; }

        public bool NeedBackToZone { get; set; }
                        
        public BaseHerbivoreState IdleState { get; set; }
        public BaseHerbivoreState MoveToPoint { get; set; }
        public BaseHerbivoreState WalkToRandomPointState { get; set; }
        public BaseHerbivoreState AvoidTargetState { get; set; }
        public BaseHerbivoreState DeadState { get; set; }
    }
}
