/*
 * Runs a pet dog as a finite-state machine whose states read the DogPet's mode, energy, hunger and
 * distance to the player to switch between idling, walking, pursuing, attacking, resting, being
 * stuck and waiting. Activate and OnPetStateChanged choose a state from the pet's mode.
 * OnNewCommand forwards commands to the current state, which reacts to messages such as
 * target_reached, target_reach_failed and target_changed. Most states make their decisions in
 * OnUpdateTick, throttled by a per-state period of 0.1 to 5 seconds, while per-frame work stays in
 * Update. States reach the machine and pet through fields filled in Initialize and switch with
 * GoTo.
 */
using Controllers.Characters.LifeForm.Pet;
using Tools.FiniteStateMachine;
using UnityEngine;
using Controllers.World.Water;

namespace Controllers.Characters.Behaviours
{
    public class PetDogBehavior : FiniteStateMachine
    {
        public DogPet Pet;

        public BaseDogState IdleState;
        public BaseDogState WalkAroundState;
        public BaseDogState WalkState;
        public BaseDogState StuckState;
        public BaseDogState RestState;
        public BaseDogState WaitPlayerState;
        public BaseDogState PursueState;
        public BaseDogState AttackState;

        /// <summary>
        /// The cast gives access to the dog-specific members. States are only created here; each
        /// one reads Pet and Behaviour in its Initialize.
        /// </summary>
        public PetDogBehavior(MonoBehaviour mainObject)
            : base(mainObject)
        {
            Pet = mainObject as DogPet;

            IdleState = new DogIdleState();
            WalkAroundState = new DogWalkAroundState();
            WalkState = new DogWalkState();
            StuckState = new DogStuckState();
            RestState = new DogRestState();
            WaitPlayerState = new DogWaitPlayerState();
            PursueState = new DogPursueState();
            AttackState = new DogAttackState();
        }

        /// <summary>
        /// Starts in idle when following the player and in walk-around when roaming; any other mode
        /// causes no transition.
        /// </summary>
        public override void Activate()
        {
            switch (Pet.CurrentState)
            {
                case DogPet.PetState.FollowByPlayer:
                    {
                        GoTo(IdleState);
                        break;
                    }
                case DogPet.PetState.WalkAround:
                    {
                        GoTo(WalkAroundState);
                        break;
                    }
            }
        }

        /// <summary>
        /// Delivers a command to the active state only, so a message meant for another state is
        /// dropped rather than queued.
        /// </summary>
        public void OnNewCommand(string command, object data)
        {
            var state = CurrentState as BaseDogState;
            if (state != null)
                state.ReceiveMessage(command, data);
        }

        /// <summary>
        /// Ignored while resting, so a mode change cannot cut a rest short; DogRestState picks the
        /// state for the new mode once it recovers.
        /// </summary>
        public void OnPetStateChanged()
        {
            if (CurrentState is DogRestState)
                return;

            switch (Pet.CurrentState)
            {
                case DogPet.PetState.FollowByPlayer:
                    {
                        GoTo(IdleState);
                        break;
                    }
                case DogPet.PetState.WalkAround:
                    {
                        GoTo(WalkAroundState);
                        break;
                    }
            }
        }

        /// <summary>
        /// Base for the dog states: it splits work into per-frame Update and a throttled
        /// OnUpdateTick, and gives each state a message hook that ignores everything by default.
        /// </summary>
        public class BaseDogState : FsmBaseState
        {
            public DogPet Pet;

            public PetDogBehavior Behaviour;

            private float _updateTimer;

            public BaseDogState()
                : base()
            {
            }

            /// <summary>
            /// Caches the owning machine and its pet from Fsm; both fields stay null until this
            /// runs.
            /// </summary>
            public override void Initialize()
            {
                Behaviour = Fsm as PetDogBehavior;
                Pet = Behaviour.Pet;
            }

            /// <summary>
            /// Throttles OnUpdateTick to one call per GetUpdateTimerPeriod. The timer starts at
            /// zero, so a state's first Update ticks at once; it is not reset on Enter, so a
            /// re-entered state resumes its old countdown. With a 1 s period and 0.25 s frames,
            /// ticks fall on every fourth frame.
            /// </summary>
            public override void Update(float delta)
            {
                _updateTimer -= delta;
                if (_updateTimer <= 0)
                {
                    _updateTimer = GetUpdateTimerPeriod();
                    OnUpdateTick();
                }
            }

            protected virtual void OnUpdateTick()
            {
            }

            /// <summary>
            /// Default tick period of 0.2 s; states override it for faster checks near a
            /// destination or slower checks while resting or waiting.
            /// </summary>
            protected virtual float GetUpdateTimerPeriod()
            {
                return 0.2f;
            }

            public virtual void ReceiveMessage(string type, object body)
            {
            }
        }

        public class DogIdleState : BaseDogState
        {
            private float _waitTimer;

            public DogIdleState()
                : base()
            {
            }

            /// <summary>
            /// Shows the walk animation instead of idle while in water, halts the agent, and
            /// schedules the first bark check 5 to 10 seconds ahead.
            /// </summary>
            public override void Enter()
            {
                Pet.SetAnimationState(!Pet.CharacterNavMeshAgent.IsInWater() ? "Idle" : "Walk");
                Pet.CharacterNavMeshAgent.IsStopped = true;

                _waitTimer = Random.Range(5.0f, 10.0f);
            }

            /// <summary>
            /// The bark countdown runs only while following the player. When it expires outside
            /// water, Random.Range(0, 100) yields 0 to 99 and values 61 to 99 bark, a 39% chance,
            /// followed by a longer 15 to 30 second pause; otherwise the next check is 5 to 10
            /// seconds away.
            /// </summary>
            public override void Update(float delta)
            {
                base.Update(delta);

                if (Pet.CurrentState == DogPet.PetState.FollowByPlayer)
                {
                    _waitTimer -= delta;

                    if (_waitTimer <= 0)
                    {
                        if (!Pet.CharacterNavMeshAgent.IsInWater() && Random.Range(0, 100) > 60)
                        {
                            _waitTimer = Random.Range(15.0f, 30.0f);
                            Pet.SetAnimationState("Barking");
                            Pet.PlaySound("dog_barking");
                        }
                        else
                            _waitTimer = Random.Range(5.0f, 10.0f);
                    }
                }
            }

            /// <summary>
            /// Low energy or high hunger sends the dog to rest before anything else. When
            /// following, it starts walking once the squared distance to the player exceeds the
            /// agent's squared stopping distance; MoveToPlayer is called before the switch so
            /// WalkState starts with a destination.
            /// </summary>
            protected override void OnUpdateTick()
            {
                if (Pet.Energy < 5 || Pet.Hunger >= 90)
                {
                    GoTo(Behaviour.RestState);
                    return;
                }

                if (Pet.CurrentState == DogPet.PetState.FollowByPlayer)
                {
                    Pet.UpdateDistanceToPlayer();

                    if (Pet.SqrDistanceToPlayer > Pet.CharacterNavMeshAgent.SqrStoppingDisnace)
                    {
                        Pet.MoveToPlayer();
                        GoTo(Behaviour.WalkState);
                    }
                }
            }

            /// <summary>
            /// A non-null new target starts a pursuit in any mode; a null one is ignored.
            /// </summary>
            public override void ReceiveMessage(string type, object body)
            {
                if (type == "target_changed" && body != null)
                    GoTo(Behaviour.PursueState);
            }
        }

        public class DogWalkState : BaseDogState
        {
            private bool _isRun;

            public DogWalkState()
                : base()
            {
            }

            /// <summary>
            /// Resumes the agent at walk speed and clears the run flag, so every walk begins at
            /// walking pace.
            /// </summary>
            public override void Enter()
            {
                Pet.CharacterNavMeshAgent.IsStopped = false;
                Pet.CharacterNavMeshAgent.Speed = Pet.Template.WalkSpeed;
                _isRun = false;
            }

            /// <summary>
            /// While following, re-issues MoveToPlayer on every tick so the destination tracks the
            /// player, and switches between running and walking at a squared distance of 225, i.e.
            /// 15 units: at 20 units (400) it runs, and at 10 units (100) it walks. The speed is
            /// written only when the flag flips. In walk-around mode the tick does nothing, and the
            /// destination set earlier stands.
            /// </summary>
            protected override void OnUpdateTick()
            {
                if (Pet.CurrentState == DogPet.PetState.FollowByPlayer)
                {
                    Pet.MoveToPlayer();

                    if (_isRun != (Pet.CharacterNavMeshAgent.SqrDistanceToTarget >= 225.0f))
                    {
                        _isRun = !_isRun;
                        Pet.CharacterNavMeshAgent.Speed = _isRun ? Pet.Template.RunSpeed :
                            Pet.Template.WalkSpeed;
                    }
                }
            }

            /// <summary>
            /// Arrival hands over according to the mode, a failed path goes to StuckState, and a
            /// new non-null target starts a pursuit only while following the player.
            /// </summary>
            public override void ReceiveMessage(string type, object body)
            {
                if (type == "target_reached")
                    MoveToNextState();
                else if (type == "target_reach_failed")
                    GoTo(Behaviour.StuckState);
                else if (Pet.CurrentState == DogPet.PetState.FollowByPlayer && type == "target_changed" && body != null)
                    GoTo(Behaviour.PursueState);
            }

            /// <summary>
            /// Ticks every 0.1 s within 20 units of the destination (squared 400) and every second
            /// beyond, so re-targeting and the run/walk switch are finer near the goal.
            /// </summary>
            protected override float GetUpdateTimerPeriod()
            {
                return Pet.CharacterNavMeshAgent.SqrDistanceToTarget <= 20 * 20 ? 0.1f : 1.0f;
            }

            /// <summary>
            /// Following returns to idle, roaming picks a new walk-around destination, and any
            /// other mode falls back to idle.
            /// </summary>
            private void MoveToNextState()
            {
                switch (Pet.CurrentState)
                {
                    case DogPet.PetState.FollowByPlayer:
                        {
                            GoTo(Behaviour.IdleState);
                            break;
                        }
                    case DogPet.PetState.WalkAround:
                        {
                            GoTo(Behaviour.WalkAroundState);
                            break;
                        }

                    default:
                        {
                            GoTo(Behaviour.IdleState);
                            break;
                        }
                }
            }
        }

        public class DogPursueState : BaseDogState
        {
            public DogPursueState()
            : base()
            {
            }

            /// <summary>
            /// Starts running toward the target at once rather than waiting for the first tick.
            /// </summary>
            public override void Enter()
            {
                Pet.CharacterNavMeshAgent.IsStopped = false;
                Pet.CharacterNavMeshAgent.Speed = Pet.Template.RunSpeed;

                MoveToCurrentTarget();
            }

            /// <summary>
            /// Drops back to idle when the pet has no target; otherwise it refreshes the
            /// destination to the target's current position.
            /// </summary>
            protected override void OnUpdateTick()
            {
                if (Pet.CurrentPetTarget == null)
                {
                    GoTo(Behaviour.IdleState);
                    return;
                }

                MoveToCurrentTarget();
            }

            /// <summary>
            /// Reaching the target starts the attack, and a failed path or a target cleared to null
            /// returns to idle. A switch to another non-null target is picked up by the next tick's
            /// re-targeting.
            /// </summary>
            public override void ReceiveMessage(string type, object body)
            {
                if (type == "target_reached")
                {
                    Behaviour.GoTo(Behaviour.AttackState);
                }
                else if (type == "target_reach_failed")
                    GoTo(Behaviour.IdleState);
                else if (type == "target_changed" && body == null)
                    GoTo(Behaviour.IdleState);
            }

            protected override float GetUpdateTimerPeriod()
            {
                return Pet.CharacterNavMeshAgent.SqrDistanceToTarget <= 20 * 20 ? 0.1f : 1.0f;
            }

            void MoveToCurrentTarget()
            {
                if (Pet.CurrentPetTarget != null)
                    Pet.CharacterNavMeshAgent.MoveToPoint(Pet.CurrentPetTarget.CachedTransform.position, false);
            }
        }

        public class DogAttackState : BaseDogState
        {
            private float _attackTimer;

            public DogAttackState()
                : base()
            {
            }

            public override void Enter()
            {
                Pet.SetAnimationState("Attack");
            }

            /// <summary>
            /// Acts once per AttackAnimationTime. At each expiry the distance check comes first:
            /// GetSqrDistanceToTarget returns 0 for a missing target, so a null target passes that
            /// check and is handled by the second one, which clears the target and goes idle. A
            /// live target beyond the stopping distance sends the dog back to pursuit.
            /// </summary>
            public override void Update(float delta)
            {
                _attackTimer -= delta;
                if (_attackTimer <= 0)
                {
                    if (GetSqrDistanceToTarget() > Pet.CharacterNavMeshAgent.SqrStoppingDisnace)
                    {
                        GoTo(Behaviour.PursueState);
                        return;
                    }

                    if (Pet.CurrentPetTarget == null || !Pet.CurrentPetTarget.IsAlive())
                    {
                        Pet.SetCurrentTarget(null, false);
                        GoTo(Behaviour.IdleState);
                        return;
                    }

                    Pet.SetAnimationState("Attack");
                    Pet.AttackCurrentTager();

                    _attackTimer = Pet.Template.AttackAnimationTime;
                }
            }

            public override void Exit()
            {
            }

            /// <summary>
            /// Only a cleared target ends the attack early; other messages are ignored.
            /// </summary>
            public override void ReceiveMessage(string type, object body)
            {
                if (type == "target_changed" && body == null)
                    GoTo(Behaviour.IdleState);
            }

            protected override void OnUpdateTick()
            {
                if (Pet.CurrentPetTarget != null)
                    Pet.CharacterNavMeshAgent.MoveToPoint(Pet.CurrentPetTarget.CachedTransform.position, false);
            }

            protected override float GetUpdateTimerPeriod()
            {
                return 0.1f;
            }

            /// <summary>
            /// Squared distance from the dog to its target, or 0 with no target, so that case is
            /// not mistaken for being out of range.
            /// </summary>
            float GetSqrDistanceToTarget()
            {
                if (Pet.CurrentPetTarget == null)
                    return 0;

                return (Pet.CurrentPetTarget.CachedTransform.position -
                     Pet.CharacterNavMeshAgent.CachedTransform.position).sqrMagnitude;
            }
        }

        public class DogWalkAroundState : BaseDogState
        {
            public DogWalkAroundState()
                : base()
            {

            }

            /// <summary>
            /// The checks are ordered. A player beyond SQR_DISTANCE_TO_WAIT_PLAYER makes the dog
            /// wait; low energy, high hunger or a 4% roll (96 to 99 out of 0 to 99) makes it rest.
            /// Only then does it try up to ten random destinations, walking to the first one found
            /// and going to StuckState if all ten fail.
            /// </summary>
            public override void Enter()
            {
                Pet.UpdateDistanceToPlayer();

                if (Pet.SqrDistanceToPlayer > DogPet.SQR_DISTANCE_TO_WAIT_PLAYER)
                {
                    GoTo(Behaviour.WaitPlayerState);
                    return;
                }

                if (Pet.Energy < 5 || Pet.Hunger >= 90 || Random.Range(0, 100) > 95)
                {
                    GoTo(Behaviour.RestState);
                    return;
                }

                Pet.CharacterNavMeshAgent.IsStopped = false;

                for (int i = 10; i > 0; i--)
                {
                    Vector3 point;
                    if (FindPointToMove(out point))
                    {
                        Pet.CharacterNavMeshAgent.MoveToPoint(point, false);
                        GoTo(Behaviour.WalkState);
                        return;
                    }
                }

                GoTo(Behaviour.StuckState);
            }

            /// <summary>
            /// Picks a heading within -45 to 44 degrees of the dog's forward direction, turned by
            /// 180 degrees on a 9% roll (91 to 99), and a distance of 5 to 15 units. The probe
            /// starts 10 units above the terrain height there and casts down for pos.y - 5, so the
            /// ray ends at world height 5. Hitting a water volume, or nothing at all, rejects the
            /// point.
            /// </summary>
            bool FindPointToMove(out Vector3 point)
            {
                point = Vector3.zero;
                int angle = Random.Range(-45, 45);
                if (Random.Range(0, 100) > 90)
                    angle += 180;

                var pos = Pet.CharacterNavMeshAgent.CachedTransform.position +
                    Quaternion.AngleAxis(angle, Vector3.up) *
                    (Pet.CharacterNavMeshAgent.CachedTransform.forward * Random.Range(5.0f, 15.0f));

                pos.y = Terrain.activeTerrain.SampleHeight(pos) + 10.0f;
                RaycastHit hit;
                if (Physics.Raycast(new Ray(pos, Vector3.down), out hit, pos.y - 5.0f))
                {
                    if (hit.collider.GetComponent<WaterVolumeController>() != null)
                        return false;

                    point = hit.point;

                    return true;
                }

                return false;
            }
        }

        public class DogRestState : BaseDogState
        {
            public DogRestState()
                : base()
            {
            }

            /// <summary>
            /// Lies down, or keeps the walk animation in water, and halts the agent.
            /// </summary>
            public override void Enter()
            {
                Pet.SetAnimationState(!Pet.CharacterNavMeshAgent.IsInWater() ? "Sleep" : "Walk");
                Pet.CharacterNavMeshAgent.IsStopped = true;
            }

            /// <summary>
            /// Every frame passes delta * -5 to UpdateEnergy, i.e. -5 per second of rest, while the
            /// recovery check runs only every three seconds.
            /// </summary>
            public override void Update(float delta)
            {
                base.Update(delta);

                Pet.UpdateEnergy(delta * -5.0f);
            }

            /// <summary>
            /// Leaves only when hunger is under 90 and energy is above 50. A rest caused by energy
            /// under 5 therefore lasts until energy passes 50, leaving a wide gap between entering
            /// and leaving.
            /// </summary>
            protected override void OnUpdateTick()
            {
                if (Pet.Hunger < 90 && Pet.Energy > 50)
                    RestoreState();
            }

            protected override float GetUpdateTimerPeriod()
            {
                return 3.0f;
            }

            /// <summary>
            /// Resumes the activity for the current mode, which may have changed during the rest
            /// because OnPetStateChanged ignores changes while resting.
            /// </summary>
            void RestoreState()
            {
                switch (Pet.CurrentState)
                {
                    case DogPet.PetState.FollowByPlayer:
                        {
                            GoTo(Behaviour.IdleState);
                            break;
                        }
                    case DogPet.PetState.WalkAround:
                        {
                            GoTo(Behaviour.WalkAroundState);
                            break;
                        }

                    default:
                        {
                            GoTo(Behaviour.IdleState);
                            break;
                        }
                }
            }
        }

        public class DogStuckState : BaseDogState
        {
            private Vector3 _lastPlayerPosition;

            public DogStuckState()
                : base()
            {
            }

            /// <summary>
            /// Records where the player stood on entering; later ticks compare against this fixed
            /// position and never update it.
            /// </summary>
            public override void Enter()
            {
                _lastPlayerPosition = Pet.GetPlayerPosition();

                Pet.SetAnimationState(!Pet.CharacterNavMeshAgent.IsInWater() ? "Sleep" : "Walk");
                Pet.CharacterNavMeshAgent.IsStopped = true;
            }

            /// <summary>
            /// Every two seconds, a player beyond SQR_DISTANCE_TO_WAIT_PLAYER makes the dog wait.
            /// Within 50 units (squared 2500), a following dog retries only once the player has
            /// moved more than about 1.73 units (squared 3) since entry, heading straight for the
            /// player, while a roaming dog tries a new walk-around. Otherwise it stays stuck.
            /// </summary>
            protected override void OnUpdateTick()
            {
                Pet.UpdateDistanceToPlayer();

                if (Pet.SqrDistanceToPlayer > DogPet.SQR_DISTANCE_TO_WAIT_PLAYER)
                {
                    GoTo(Behaviour.WaitPlayerState);
                    return;
                }

                if (Pet.SqrDistanceToPlayer < 50 * 50)
                {
                    if (Pet.CurrentState == DogPet.PetState.FollowByPlayer)
                    {
                        var playerPos = Pet.GetPlayerPosition();

                        if ((_lastPlayerPosition - playerPos).sqrMagnitude > 3)
                        {
                            Pet.CharacterNavMeshAgent.IsStopped = false;
                            Pet.CharacterNavMeshAgent.MoveToPoint(playerPos, false);
                            GoTo(Behaviour.WalkState);
                        }
                    }
                    else if (Pet.CurrentState == DogPet.PetState.WalkAround)
                        GoTo(Behaviour.WalkAroundState);
                }
            }

            protected override float GetUpdateTimerPeriod()
            {
                return 2.0f;
            }
        }

        public class DogWaitPlayerState : BaseDogState
        {
            public DogWaitPlayerState()
                : base()
            {
            }

            /// <summary>
            /// Same resting pose as RestState, with the agent halted.
            /// </summary>
            public override void Enter()
            {
                Pet.SetAnimationState(!Pet.CharacterNavMeshAgent.IsInWater() ? "Sleep" : "Walk");
                Pet.CharacterNavMeshAgent.IsStopped = true;
            }

            /// <summary>
            /// Checks every five seconds and returns to the mode's state once the player is back
            /// under SQR_DISTANCE_TO_WAIT_PLAYER; with any other mode the dog keeps waiting.
            /// Because both sides use strict comparisons, a player exactly at the threshold neither
            /// starts waiting nor ends it.
            /// </summary>
            protected override void OnUpdateTick()
            {
                Pet.UpdateDistanceToPlayer();

                if (Pet.SqrDistanceToPlayer < DogPet.SQR_DISTANCE_TO_WAIT_PLAYER)
                {
                    if (Pet.CurrentState == DogPet.PetState.FollowByPlayer)
                        GoTo(Behaviour.IdleState);
                    else if (Pet.CurrentState == DogPet.PetState.WalkAround)
                        GoTo(Behaviour.WalkAroundState);
                }
            }

            protected override float GetUpdateTimerPeriod()
            {
                return 5.0f;
            }
        }
    }

}
