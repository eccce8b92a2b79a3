// Stand-in for the Unity engine: animator, audio, material and inspector attributes, which keep
// what they are given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetFloat(string _name, float _value, float _damp_time, float _delta_time) => floats[_name] = _value;

        public float GetFloat(string _name) => floats.GetValueOrDefault(_name);

        public void SetInteger(string _name, int _value) => integers[_name] = _value;

        public int GetInteger(string _name) => integers.GetValueOrDefault(_name);
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play() => isPlaying = clip;

        // Plays the clip from a new "One shot audio" object at the position.
        public static void PlayClipAtPoint(AudioClip _clip, Vector3 _position)
        {
            var source = new GameObject("One shot audio").AddComponent<AudioSource>();
            source.transform.position = _position;
            source.clip = _clip;
            source.Play();
        }
    }

    public class Material : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
