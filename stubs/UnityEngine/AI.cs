// Stand-in for the Unity engine: a navigation agent whose path runs straight to the target.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public bool updatePosition = true;
        public bool updateRotation = true;
        public float radius;
        public float height;
        public float stoppingDistance;
        public float angularSpeed;
        private Vector3 agent_position;

        public bool Warp(Vector3 _position)
        {
            // Only the agent's own position is stored here, whereas Unity's Warp also moves the
            // object's transform.
            agent_position = _position;
            return true;
        }

        public bool CalculatePath(Vector3 _target, NavMeshPath _path)
        {
            _path.corners = new[] { agent_position, _target };
            return true;
        }
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }
}
