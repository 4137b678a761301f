// Stand-in for Unity's NavMeshAgent (UnityEngine.AI): keeps its destination and speed; walking it
// in a straight line each frame would belong with the frame loop, which does not do it.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3 _destination;
        private bool _hasPath;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }
        public bool pathPending { get { return false; } }

        public bool isOnNavMesh
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        public float remainingDistance
        {
            get { return _hasPath ? Vector3.Distance(transform.position, _destination) : 0f; }
        }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!_hasPath || isStopped)
                    return Vector3.zero;
                Vector3 d = _destination - transform.position;
                return d.magnitude <= stoppingDistance ? Vector3.zero : d.normalized * speed;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = true;
            return true;
        }
    }
}
