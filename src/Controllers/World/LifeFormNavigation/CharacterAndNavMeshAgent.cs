/*
 * Moves a character with a CharacterController toward a target point and uses a NavMeshAgent only
 * as a path planner. The agent never moves the transform: ManualUpdate steers along the agent's
 * desiredVelocity, then copies the controller's position back into the agent. When no nav mesh box
 * contains the character, or the character or target cannot be snapped to the mesh, it steers
 * straight at the target instead. Progress is checked on a timer, not every frame. Reaching the
 * stopping distance or getting stuck stops movement and raises OnTargetReached, and movement
 * states are announced through OnMovingStateChanged.
 */
using Controllers.World.Water;
using ThirdParty.NavMeshComponents;
using System;
using UnityEngine;
using UnityEngine.AI;

namespace Controllers.World.LifeFormNavigation
{
   public class CharacterAndNavMeshAgent: MonoBehaviour
    {
        /// <summary>
        /// Invoked with false when the stopping distance is reached, and with true when direct
        /// steering is judged stuck.
        /// </summary>
        public Action<bool> OnTargetReached;
        public Action<string> OnMovingStateChanged;
        
        public CharacterController CharacterController;
        public NavMeshAgent NavMeshAgent;
        
        public Transform CachedTransform { get; protected set; }
        
        private INavMeshBox _navMeshBox;
        /// <summary>
        /// Seconds left until the next arrival, stuck and nav-mesh check; UpdateTimer sets it.
        /// </summary>
        private float _updateTimer;
        private bool _isStopped;
        private float _currentSpeed;
        /// <summary>
        /// True while the agent's path drives movement; EnableNavMeshAgent and DisableNavMeshAgent
        /// keep it in step with the agent's enabled state.
        /// </summary>
        private bool _useNavMesh;
        /// <summary>
        /// Target snapped onto the nav mesh; distance checks use it while _useNavMesh is true.
        /// </summary>
        private Vector3 _currentTargetOnNavMesh;
        /// <summary>
        /// -1 has every bit set, so all areas are allowed until SetCurrentNavMeshBox narrows the
        /// mask.
        /// </summary>
        private int _navMeshAreaMask = -1;
        /// <summary>
        /// Angle in degrees between the wanted direction and the facing after the last LookAt.
        /// </summary>
        private float _angleToTarget;
        /// <summary>
        /// Turn rate in radians per second used by LookAt; it stays PI/4 until Speed is first set.
        /// </summary>
        private float _maxRotateRadians = Mathf.PI / 4;
        private WaterVolumeController _currentWaterVolumeController;
        
        public float Speed
        {
            get => _currentSpeed;
            set
            {
                _currentSpeed = value;
                // Faster movers turn faster. Speed is clamped to 1..10, giving PI/5 to 2*PI
                // radians per second; for example, speed 5 gives PI, which is half a turn per
                // second.
                _maxRotateRadians = Mathf.PI * (Mathf.Clamp(_currentSpeed, 1, 10) / 5f);
                UpdateMovingState();
            }
        }
        
        public bool IsStopped
        {
            get => _isStopped;
            set
            {
                // Resuming restarts the check timer and announces walk or swim; stopping drops the
                // agent and its path.
                _isStopped = value;
                if (!_isStopped)
                {
                    UpdateTimer();
                    UpdateMovingState();
                }
                else 
                {
                    DisableNavMeshAgent();
                }
            }
        }

        /// <summary>
        /// Squared distance at or below which the target counts as reached.
        /// </summary>
        public float SqrStoppingDisnace { get; set; }

        public Vector3 CurrentTarget { get; set; }

        /// <summary>
        /// Updated only on timed checks, so it can lag the real distance by up to one check
        /// interval.
        /// </summary>
        public float SqrDistanceToTarget { get; protected set;}

        public void Initialize()
        {
            // With position, rotation and up-axis updates off, the agent only plans. The
            // CharacterController moves the transform, and ApplyMoving writes the result back
            // through nextPosition.
            NavMeshAgent.stoppingDistance = 0;
            NavMeshAgent.speed = 1f;
            NavMeshAgent.updateUpAxis = false;
            NavMeshAgent.updatePosition = false;
            NavMeshAgent.updateRotation = false;
            // Starts in direct-steering mode until MoveToPoint finds the character on a nav mesh.
            DisableNavMeshAgent();
            CachedTransform = transform;
        }

        public void ManualUpdate(float delta)
        {
            if(enabled)
            {
                ApplyMoving(delta);
            }
        }

        public void Enable()
        {
            CharacterController.enabled = true;
        }

        public void Disable()
        {
            CharacterController.enabled = false;
        }

        private void OnEnable()
        {
            CharacterController.enabled = true;
        }
        
        private void OnDisable()
        {
            CharacterController.enabled = false;
        }

        public void SetCurrentNavMeshBox(INavMeshBox navMesh, string areaName)
        {
            _navMeshBox = navMesh;
            // The mask holds only the named area's bit, so sampling, raycasts and paths are
            // limited to that area.
            _navMeshAreaMask = 1 << NavMesh.GetAreaFromName(areaName);
            NavMeshAgent.areaMask = _navMeshAreaMask;
            // Drops any agent from the previous mesh; MoveToPoint re-enables it once the character
            // stands on the new mesh.
            DisableNavMeshAgent();
        }

        public void PlaceAt(Vector3 position)
        {
            CachedTransform.position = position;
        }
        
        public void MoveToPoint(Vector3 position, bool downRaycast = false)
        {
            // Optionally drops the point onto ground up to 3 units below it, ignoring triggers and
            // layer 2; with no hit the point is kept.
            if(downRaycast)
            {
                RaycastHit hit;
                if(Physics.Raycast(new Ray(position, Vector3.down), out hit, 3, ~(1 << 2),QueryTriggerInteraction.Ignore))
                {
                    position = hit.point;
                }
            }
            // Only a changed target restarts the check timer, so calling this every frame with the
            // same point does not keep postponing checks.
            if (CurrentTarget != position)
            {
                CurrentTarget = position;
                UpdateTimer();
            }

            // Agent steering needs a box whose bounds contain the character and a target that
            // snaps to the mesh within 3 units; position is overwritten with the snapped point.
            if (_navMeshBox != null && _navMeshBox.GetBounds().Contains(CachedTransform.position) && GetPointOnNavMesh(position, out position, 3f))
            {
                bool agentWasEnabled = NavMeshAgent.enabled;
                if (EnableAgentIfPossible())
                {
                    // SetDestination is issued only for a new snapped target, or for an agent just
                    // enabled (it has lost its path), so repeated calls do not restart path planning.
                    if (_currentTargetOnNavMesh != position || !agentWasEnabled)
                    {
                        // An agent that is enabled but not placed on the mesh cannot take a
                        // destination, so movement falls back to direct steering.
                        if (!NavMeshAgent.isOnNavMesh)
                        {
                            DisableNavMeshAgent();
                            return;
                        }
                        _currentTargetOnNavMesh = position;
                        NavMeshAgent.SetDestination(position);
                    }
                }
            }
            else
            {
                DisableNavMeshAgent();
            }
        }

        public bool RotateToTarget(Vector3 target, float deltaTime)
        {
            // Turns only around the vertical axis and returns true once within 0.1 degrees; call
            // it each frame with the frame time until it does.
            Vector3 toTarget = target - CachedTransform.position;
            toTarget.y = 0;
            LookAt(toTarget, deltaTime);
            return _angleToTarget < 0.1f;
        }

        public float GetCurrentMoveVelocity()
        {
            // Returns the squared horizontal speed; for a velocity of (3, -2, 4) it gives 25.
            Vector3 moveVector = CharacterController.velocity;
            moveVector.y = 0;
            return moveVector.sqrMagnitude;
        }

        public bool GetPointOnNavMesh(Vector3 fromPosition, out Vector3 foundedPositoin, float radius = 1f)
        {
            return GetPointOnNavMesh(fromPosition, out foundedPositoin, radius, _navMeshAreaMask);
        }
        
        public bool GetPointOnNavMesh(Vector3 fromPosition, out Vector3 foundedPositoin, float radius, int areaMask)
        {
            NavMeshHit hit;
            if (NavMesh.SamplePosition(fromPosition, out hit, radius, areaMask))
            {
                foundedPositoin = hit.position;
                return true;
            }
            // On failure the input point comes back unchanged, so callers must check the return
            // value.
            foundedPositoin = fromPosition;
            return false;
        }
        
        public bool IsOnNavMesh(Vector3 position, float radius = 0.1f)
        {
            NavMeshHit hit;
            return NavMesh.SamplePosition(position, out hit, radius, _navMeshAreaMask);
        }

        public bool EnableAgentIfPossible()
        {
            if (NavMeshAgent.enabled)
            {
                _useNavMesh = true;
                return true;
            }

            Vector3 point;
            // The agent is enabled only when the character already stands on the mesh. The nearest
            // mesh point within 3 units must lie within a horizontal squared distance of 0.001,
            // about 0.03 units; height differences are ignored.
            if (GetPointOnNavMesh(CachedTransform.position, out point, 3f))
            {
                Vector3 direction = CachedTransform.position - point;
                direction.y = 0;
                if (direction.sqrMagnitude < 0.001f)
                {
                    EnableNavMeshAgent();
                    return true;
                }
            }
            return false;   
        }

        public bool Raycast(Vector3 from, Vector3 to, out NavMeshHit hit)
        {
            return NavMesh.Raycast(from, to, out hit, _navMeshAreaMask);
        }

        public bool IsAgentOnNavMesh()
        {
            return NavMeshAgent.isOnNavMesh;
        }

        public void OnInWaterState(WaterVolumeController currentVolumeController)
        {
            _currentWaterVolumeController = currentVolumeController;
            UpdateMovingState();
        }
        
        public void OnLeftWaterState()
        {
            _currentWaterVolumeController = null;
            UpdateMovingState();
        }
        

        public bool IsInWater()
        {
            return _currentWaterVolumeController != null;
        }
        
        private bool CheckSpeedAndChangeState()
        {
            // On the nav mesh, distance is measured to the snapped target, where the agent's path
            // ends.
            SqrDistanceToTarget = ((_useNavMesh ? _currentTargetOnNavMesh : CurrentTarget) - CachedTransform.position).sqrMagnitude;
            if (SqrDistanceToTarget <= SqrStoppingDisnace)
            {
                // Movement stops before the callback runs, so a handler can set a new target and
                // resume.
                IsStopped = true;
                if (OnTargetReached != null)
                {
                    OnTargetReached.Invoke(false);
                }
                return true;
            }
            
            if (_useNavMesh)
            {
                // Switches to direct steering when the agent has left the mesh or the snapped
                // target no longer lies within the agent's radius of the mesh.
                if(!NavMeshAgent.isOnNavMesh||!IsOnNavMesh(_currentTargetOnNavMesh,NavMeshAgent.radius))
                {
                    DisableNavMeshAgent();
                }
            }
            else
            {
                // In direct mode each check retries MoveToPoint, which switches back to the agent
                // once the character reaches a mesh.
                MoveToPoint(CurrentTarget);
            }
            return false;
        }
        
        private bool CheckForStuck()
        {
            // Stuck means nearly facing the target (under 5 degrees) while moving at a squared
            // speed of 0.1 or less, so a character that is still turning is not counted.
            return _angleToTarget < 5 && CharacterController.velocity.sqrMagnitude <= 0.1f;
        }
        
        private void UpdateMovingState()
        {
            if (OnMovingStateChanged != null)
            {
                string state = "stay";

                if (!IsStopped)
                {
                    state = _currentWaterVolumeController == null ? "walk" : "swim";
                }
                OnMovingStateChanged.Invoke(state);
            }
        }
        
        private void ApplyMoving(float delta)
        {
            if (!IsStopped)
            {
                _updateTimer -= delta;
                // Arrival and validity checks run only when the timer expires; steering below runs
                // on every call.
                bool checkBlock = _updateTimer <= 0;
                if (checkBlock)
                {
                    UpdateTimer();
                    if (CheckSpeedAndChangeState())
                    {
                        return;
                    }
                }
                
                Vector3 direction;
                // Follows desiredVelocity only once a complete path exists; while the path is
                // pending or partial, it steers straight at the target.
                if (_useNavMesh && IsPathValid())
                {
                    direction = NavMeshAgent.desiredVelocity;
                }
                else
                {
                    // The stuck test runs only in direct steering and only on timed checks.
                    if (checkBlock && CheckForStuck())
                    {
                        IsStopped = true;
                        if (OnTargetReached != null)
                        {
                            OnTargetReached.Invoke(true);
                        }
                        return;
                    }
                    direction = (CurrentTarget - CachedTransform.position).normalized;
                }
                
                direction.y = 0;
                if (direction.sqrMagnitude > 0)
                {
                    // The turn is limited per call, so movement follows the new facing scaled by
                    // speed, not the full wanted direction.
                    direction = LookAt(direction, delta) * _currentSpeed;
                    if (!CharacterController.isGrounded && _currentWaterVolumeController == null)
                    {
                        // Replaces vertical speed with a fixed fall rate while airborne out of
                        // water; it is then scaled by delta like the rest.
                        direction.y = -9.8f;
                    }
                    
                    direction *= delta;
                    CharacterController.Move(direction);
                    
                    if (_useNavMesh)
                    {
                        // Writes the moved position back so the agent plans from where the
                        // character really is.
                        NavMeshAgent.nextPosition = CachedTransform.position;
                    }
                    return;
                }
            }

            // A stopped character, or one with no direction, still falls at 9.8 units per second
            // when airborne out of water.
            if (!CharacterController.isGrounded && _currentWaterVolumeController == null)
            {
                CharacterController.Move(Vector3.down * 9.8f * delta);
            }
            
            if (_useNavMesh)
            {
                NavMeshAgent.nextPosition = CachedTransform.position;
            }
        }
        
        private void UpdateTimer()
        {
            // Far targets are checked less often. Beyond 15 units (squared distance 225) the check
            // runs once per second, otherwise every 0.1 seconds, based on the last measured
            // distance.
            _updateTimer = SqrDistanceToTarget > 15*15 ? 1 : 0.1f;
        }

        private Vector3 LookAt(Vector3 targetDirection, float step)
        {
            // Turns the facing by at most _maxRotateRadians * step radians toward the target and
            // records the remaining angle.
            Vector3 newDirection = Vector3.RotateTowards(CachedTransform.forward, targetDirection, _maxRotateRadians * step, 10f);
            CachedTransform.rotation = Quaternion.LookRotation(newDirection);
            _angleToTarget = Mathf.Abs(Vector3.Angle(targetDirection, newDirection));
            return newDirection;
        }
        
        
        private bool IsPathValid()
        {
            // A pending path counts as invalid, so direct steering covers the wait.
            if (NavMeshAgent.pathPending)
            {
                return false;
            }

            return NavMeshAgent.hasPath && NavMeshAgent.pathStatus == NavMeshPathStatus.PathComplete;
        }

        private void EnableNavMeshAgent()
        {
            if (!NavMeshAgent.enabled)
            {
                NavMeshAgent.enabled = true;
            }
            _useNavMesh = true;
        }

        private void DisableNavMeshAgent()
        {
            if (NavMeshAgent.enabled)
            {
                NavMeshAgent.enabled = false;
            }
            _useNavMesh = false;
        }
    }
}
