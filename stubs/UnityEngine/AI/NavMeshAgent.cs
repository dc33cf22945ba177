// Engine stand-in for UnityEngine.AI.NavMeshAgent and NavMeshPath: there is no navigation mesh here; an agent moves
// straight to its destination at its speed each frame (after Update), facing the way it goes, and stops once a step
// has taken it within its stopping distance. A path is the straight line: its corners are the agent's position and the target.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        static NavMeshAgent() { Engine.AfterUpdate += MoveAll; }

        Vector3 _destination;
        bool _hasDestination;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }

        public Vector3 destination
        {
            get { return _hasDestination ? _destination : transform.position; }
            set { SetDestination(value); }
        }

        /// <summary>The straight distance left to the destination; 0 before one is set.</summary>
        public float remainingDistance
        {
            get { return _hasDestination ? Vector3.Distance(transform.position, _destination) : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            _destination = target;
            _hasDestination = true;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"CalculatePath\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            path.corners = new[] { transform.position, targetPosition };
            return true;
        }

        static void MoveAll()
        {
            foreach (Object o in Engine.AllLiveObjects(typeof(NavMeshAgent)))
            {
                NavMeshAgent agent = (NavMeshAgent)o;
                if (agent.enabled && agent._hasDestination) agent.Move(Time.deltaTime);
            }
        }

        void Move(float dt)
        {
            Vector3 position = transform.position;
            Vector3 toTarget = _destination - position;
            if (toTarget.magnitude < stoppingDistance) return;
            float step = Mathf.Min(speed * dt, toTarget.magnitude);
            if (step <= 0f) return;
            Vector3 way = toTarget.normalized;
            transform.position = position + way * step;
            Vector3 flat = new Vector3(way.x, 0f, way.z);
            if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }

    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }
}
