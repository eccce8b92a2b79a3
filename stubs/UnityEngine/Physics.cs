// Stand-in for the Unity engine: bodies that the host moves, sphere colliders and line casts.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    // A sphere around the transform's position plus center.
    public class Collider : Component
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class Collision
    {
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        // The nearest collider that the segment enters, skipping those that hold the start point.
        public static bool Linecast(Vector3 _start, Vector3 _end, out RaycastHit _hit)
        {
            _hit = new RaycastHit();
            float length = Vector3.Distance(_start, _end);
            float nearest = length;
            foreach (var collider in Host.Active<Collider>())
            {
                var to = collider.transform.position + collider.transform.rotation * collider.center - _start;
                if (length <= 0f || to.magnitude <= collider.radius)
                {
                    continue;
                }
                var direction = (_end - _start) / length;
                float along = to.x * direction.x + to.y * direction.y + to.z * direction.z;
                float miss = to.magnitude * to.magnitude - along * along;
                float enter = along - (float)Math.Sqrt(Math.Max(0f, collider.radius * collider.radius - miss));
                if (miss <= collider.radius * collider.radius && enter >= 0f && enter <= nearest)
                {
                    nearest = enter;
                    _hit.transform = collider.transform;
                }
            }
            return _hit.transform is not null;
        }
    }
}
