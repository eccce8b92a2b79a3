// Stand-in for the Unity engine: objects and game objects, plainly done for the game's scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string object_name;
        internal bool destroyed;

        public virtual string name { get => object_name; set => object_name = value; }

        internal virtual bool alive => !destroyed;

        // False for null or destroyed, as in Unity.
        public static implicit operator bool(Object _object) => _object is not null && _object.alive;

        public static bool operator ==(Object _a, Object _b) => ReferenceEquals(_a ? _a : null, _b ? _b : null);

        public static bool operator !=(Object _a, Object _b) => !(_a == _b);

        public override bool Equals(object _other) => base.Equals(_other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Takes effect at once here, while Unity finishes destroying the object after the current
        /// frame's updates.
        /// </summary>
        public static void Destroy(Object _object)
        {
            if (_object is GameObject _game_object)
            {
                Host.Remove(_game_object);
            }
            else if (_object is Component _component)
            {
                _component.gameObject.components.Remove(_component);
            }
            _object.destroyed = true;
        }

        // A copy of the original's game object with a copy of each component; returns the copy of
        // what was given.
        public static T Instantiate<T>(T _original) where T : Object
        {
            var source = _original as GameObject ?? (_original as Component).gameObject;
            var copy = new GameObject(source.name + "(Clone)");
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            // Copies only this object's own components, field by field; Unity also copies children
            // and remaps references inside the copied hierarchy.
            foreach (var component in source.components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.game_object = copy;
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.started = false;
                }
                copy.components.Add(clone);
            }
            return _original is GameObject ? copy as T : copy.components[source.components.IndexOf(_original as Component)] as T;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public Transform transform => (Transform)components[0];

        public bool activeSelf { get; private set; } = true;

        internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string _name)
        {
            name = _name;
            AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type _type)
        {
            // Unity calls Awake here on an active object; this stub only creates the component.
            var component = (Component)Activator.CreateInstance(_type, true);
            component.game_object = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's behaviours.
        /// </summary>
        public void SetActive(bool _active) => activeSelf = _active;

        // Calls the named method on each MonoBehaviour of this object that has it.
        public void SendMessage(string _method)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(_method);
            }
        }

        public static GameObject Find(string _name) => Host.objects.Find(o => o.name == _name && o.activeInHierarchy);
    }
}
