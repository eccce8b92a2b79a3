// Stand-in for the Unity engine: components, behaviours and the transform hierarchy.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject game_object;

        public GameObject gameObject => game_object;

        public Transform transform => game_object.transform;

        public override string name { get => game_object.name; set => game_object.name = value; }

        internal override bool alive => !destroyed && game_object.alive;

        // Throws on a destroyed component, as Unity does.
        public T GetComponent<T>() => alive ? game_object.GetComponent<T>() : throw new InvalidOperationException("The " + GetType().Name + " has been destroyed.");
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs the named method, private ones too, after _time seconds, also on a disabled
        // behaviour.
        public void Invoke(string _method, float _time) => Host.invokes.Add((this, _method, Time.time + _time));

        internal void Call(string _method) => GetType().GetMethod(_method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
    }

    public class Transform : Component
    {
        private Transform parent_transform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get => parent_transform;
            set
            {
                // Only position and rotation are kept here, unlike Unity, which also adjusts
                // localScale to keep the world scale.
                var world_position = position;
                var world_rotation = rotation;
                parent_transform = value;
                position = world_position;
                rotation = world_rotation;
            }
        }

        public Transform root => parent_transform is null ? this : parent_transform.root;

        public Vector3 position
        {
            // World position here ignores any parent's localScale, while Unity's scales
            // localPosition by it.
            get => parent_transform is null ? localPosition : parent_transform.position + parent_transform.rotation * localPosition;
            set => localPosition = parent_transform is null ? value : Quaternion.Inverse(parent_transform.rotation) * (value - parent_transform.position);
        }

        public Quaternion rotation
        {
            get => parent_transform is null ? localRotation : parent_transform.rotation * localRotation;
            set => localRotation = parent_transform is null ? value : Quaternion.Inverse(parent_transform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 TransformDirection(Vector3 _direction) => rotation * _direction;

        public void Rotate(Vector3 _eulers) => localRotation = localRotation * Quaternion.Euler(_eulers);
    }
}
