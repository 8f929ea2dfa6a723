// Stand-in for Unity's NavMeshAgent (in UnityEngine as in Unity 5.4): no navigation mesh; it walks
// straight to its destination at its speed each frame and stops exactly on it.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 velocity { get; private set; }
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal override void Tick()
        {
            velocity = Vector3.zero;
            if (!enabled || destination == null) return;
            Vector3 target = destination.Value, way = target - transform.position;
            if (way.magnitude <= speed * Time.deltaTime) { transform.position = target; return; }
            velocity = way.normalized * speed;
            transform.position += velocity * Time.deltaTime;
        }
    }
}
