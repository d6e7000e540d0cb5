// Stand-in of Unity's UnityEngine.AI.NavMeshAgent for running the game here: on the ground a
// path is the straight line, so the agent heads straight toward its destination at its speed
// (desiredVelocity) and stops within its stopping distance. It simulates no body of its own: its
// position is its object's, which its owner moves (the game turns updatePosition off and moves the
// object itself).
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        /// <summary>
        /// How far above or below the ground the agent may stand and still count as on it: Unity's
        /// default agent height.
        /// </summary>
        private const float GroundTolerance = 2f;

        private bool _hasDestination;
        private Vector3 _destination;

        public float speed { get; set; } = 3.5f;

        public float stoppingDistance { get; set; }

        public float radius { get; set; } = 0.5f;

        public int areaMask { get; set; } = -1;

        public bool updatePosition { get; set; } = true;

        public bool updateRotation { get; set; } = true;

        public bool updateUpAxis { get; set; } = true;

        /// <summary>
        /// The agent's position, which is its object's; setting it moves the object only while
        /// updatePosition is on.
        /// </summary>
        public Vector3 nextPosition
        {
            get { return transform.position; }
            set
            {
                if (updatePosition)
                {
                    transform.position = value;
                }
            }
        }

        public bool isOnNavMesh
        {
            get
            {
                NavMeshHit hit;
                return enabled && NavMesh.SamplePosition(nextPosition, out hit, GroundTolerance, areaMask);
            }
        }

        /// <summary>
        /// Paths are found at once.
        /// </summary>
        public bool pathPending
        {
            get { return false; }
        }

        public bool hasPath
        {
            get { return enabled && _hasDestination; }
        }

        public NavMeshPathStatus pathStatus
        {
            get { return hasPath ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid; }
        }

        /// <summary>
        /// Straight toward the destination at the agent's speed; zero without a path or within the
        /// stopping distance.
        /// </summary>
        public Vector3 desiredVelocity
        {
            get
            {
                if (hasPath == false)
                {
                    return Vector3.zero;
                }

                Vector3 toDestination = _destination - nextPosition;
                if (toDestination.magnitude <= stoppingDistance)
                {
                    return Vector3.zero;
                }

                return toDestination.normalized * speed;
            }
        }

        /// <summary>
        /// Sets the ground point nearest the target as the destination; false when the agent is
        /// not on the ground or the target is off it.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            NavMeshHit hit;
            if (isOnNavMesh == false || NavMesh.SamplePosition(target, out hit, GroundTolerance, areaMask) == false)
            {
                return false;
            }

            _destination = hit.position;
            _hasDestination = true;
            return true;
        }
    }
}
