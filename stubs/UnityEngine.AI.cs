// Stand-in for the Unity engine's navigation (UnityEngine.AI): an agent walks straight over the ground to its
// destination at its speed while enabled and not stopped, facing the way it goes.
namespace UnityEngine.AI {
    public class NavMeshAgent : Behaviour {
        public float speed = 3.5f, stoppingDistance;
        Vector3 target;
        bool stopped;
        public bool hasPath { get; private set; }
        public Vector3 velocity { get; private set; }
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
        public float remainingDistance => hasPath ? Way().magnitude : 0;

        public Vector3 destination {
            get => hasPath ? target : transform.position;
            set { target = value; hasPath = true; }
        }

        public void Stop() { stopped = true; velocity = Vector3.zero; }
        public void Resume() => stopped = false;

        internal void Move(float deltaTime) {
            if (!hasPath || stopped) return;
            Vector3 way = Way();
            float step = speed * deltaTime;
            if (way.magnitude <= step || way.magnitude <= stoppingDistance) {
                if (stoppingDistance == 0) transform.position += way;
                hasPath = false;
                velocity = Vector3.zero;
                return;
            }
            velocity = way.Normalized() * speed;
            transform.position += velocity * deltaTime;
            transform.rotation = Quaternion.LookRotation(way);
        }

        // The way on the ground: the agent keeps its height.
        Vector3 Way() => new Vector3(target.x - transform.position.x, 0, target.z - transform.position.z);
    }
}
