// Stand-in for the Unity engine: the host's own loop, for the example and tests. A frame calls
// Start once and then Update on each enabled behaviour of each active object, runs the due
// Invokes and moves each Rigidbody by its velocity, the ground at y = 0 stopping a fall.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();

        // The living components of type T on active objects, in the order they were made.
        public static List<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

        public static void Frame(float _delta_time = 0.02f)
        {
            Time.deltaTime = _delta_time;
            Time.time += _delta_time;
            var behaviours = Active<MonoBehaviour>();
            foreach (var behaviour in behaviours.Where(b => b && b.enabled && !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in behaviours.Where(b => b && b.enabled && b.started && b.gameObject.activeInHierarchy))
            {
                behaviour.Call("Update");
            }
            foreach (var invoke in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.behaviour)
                {
                    invoke.behaviour.Call(invoke.method);
                }
            }
            foreach (var body in Active<Rigidbody>())
            {
                var position = body.transform.position + body.velocity * _delta_time;
                if (position.y < 0f)
                {
                    position.y = 0f;
                    body.velocity.y = body.velocity.y < 0f ? 0f : body.velocity.y;
                }
                body.transform.position = position;
            }
        }

        public static void Run(float _seconds)
        {
            for (int frame = 0; frame < (int)(_seconds / 0.02f + 0.5f); frame++)
            {
                Frame();
            }
        }

        // Empties the scene and restarts the clock.
        public static void Clear()
        {
            objects.Clear();
            invokes.Clear();
            Time.time = 0f;
        }

        // Sets an inspector value, private serialized fields too, as a loaded scene does.
        public static void Set(object _target, string _field, object _value)
        {
            _target.GetType().GetField(_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(_target, _value);
        }

        // Takes a game object and its children out of the scene.
        internal static void Remove(GameObject _object)
        {
            foreach (var child in objects.Where(o => Within(o.transform, _object.transform)).ToList())
            {
                child.destroyed = true;
                objects.Remove(child);
            }
        }

        private static bool Within(Transform _transform, Transform _ancestor)
        {
            return ReferenceEquals(_transform, _ancestor) || (_transform.parent is not null && Within(_transform.parent, _ancestor));
        }
    }
}
