// Stand-in for the Unity engine: vectors, rotations, Mathf, Time and Random, with Unity's
// conventions (left-handed, y up, z forward, Euler applied z then x then y, positive x looks down).
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 back => new Vector3(0f, 0f, -1f);
        public static Vector3 left => new Vector3(-1f, 0f, 0f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
        public static Vector3 operator -(Vector3 _a, Vector3 _b) => new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
        public static Vector3 operator -(Vector3 _a) => new Vector3(-_a.x, -_a.y, -_a.z);
        public static Vector3 operator *(Vector3 _a, float _d) => new Vector3(_a.x * _d, _a.y * _d, _a.z * _d);
        public static Vector3 operator *(float _d, Vector3 _a) => _a * _d;
        public static Vector3 operator /(Vector3 _a, float _d) => new Vector3(_a.x / _d, _a.y / _d, _a.z / _d);

        // Equal when closer than 1e-5, as in Unity.
        public static bool operator ==(Vector3 _a, Vector3 _b) => (_a - _b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 _a, Vector3 _b) => !(_a == _b);

        public override bool Equals(object _other) => _other is Vector3 other && this == other;

        public override int GetHashCode() => HashCode.Combine(x, y, z);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

        public static float Distance(Vector3 _a, Vector3 _b) => (_a - _b).magnitude;

        public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t) => _a + (_b - _a) * Mathf.Clamp(_t, 0f, 1f);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float _x, float _y, float _z, float _w)
        {
            x = _x;
            y = _y;
            z = _z;
            w = _w;
        }

        internal static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        internal static Quaternion Inverse(Quaternion _q) => new Quaternion(-_q.x, -_q.y, -_q.z, _q.w);

        public static Quaternion Euler(float _x, float _y, float _z)
        {
            return Axis(0f, 1f, 0f, _y) * Axis(1f, 0f, 0f, _x) * Axis(0f, 0f, 1f, _z);
        }

        public static Quaternion Euler(Vector3 _euler) => Euler(_euler.x, _euler.y, _euler.z);

        private static Quaternion Axis(float _x, float _y, float _z, float _degrees)
        {
            double half = _degrees * Math.PI / 360.0;
            float sin = (float)Math.Sin(half);
            return new Quaternion(_x * sin, _y * sin, _z * sin, (float)Math.Cos(half));
        }

        // Each angle in [0, 360).
        public Vector3 eulerAngles
        {
            get
            {
                double pitch = Math.Asin(Math.Clamp(2.0 * (w * x - y * z), -1.0, 1.0));
                double yaw = Math.Atan2(2.0 * (x * z + w * y), 1.0 - 2.0 * (x * x + y * y));
                double roll = Math.Atan2(2.0 * (x * y + w * z), 1.0 - 2.0 * (x * x + z * z));
                return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
            }
        }

        private static float Degrees(double _radians)
        {
            float degrees = (float)(_radians * 180.0 / Math.PI) % 360f;
            degrees = degrees < 0f ? degrees + 360f : degrees;
            return degrees >= 360f ? 0f : degrees;
        }

        public static Quaternion LookRotation(Vector3 _forward)
        {
            if (_forward == Vector3.zero)
            {
                return identity;
            }
            double yaw = Math.Atan2(_forward.x, _forward.z);
            double pitch = Math.Atan2(-_forward.y, Math.Sqrt(_forward.x * _forward.x + _forward.z * _forward.z));
            return Euler((float)(pitch * 180.0 / Math.PI), (float)(yaw * 180.0 / Math.PI), 0f);
        }

        public static Quaternion Slerp(Quaternion _a, Quaternion _b, float _t)
        {
            _t = Mathf.Clamp(_t, 0f, 1f);
            float dot = _a.x * _b.x + _a.y * _b.y + _a.z * _b.z + _a.w * _b.w;
            if (dot < 0f)
            {
                _b = new Quaternion(-_b.x, -_b.y, -_b.z, -_b.w);
                dot = -dot;
            }
            double wa = 1.0 - _t, wb = _t;
            if (dot < 0.9995f)
            {
                double theta = Math.Acos(dot);
                wa = Math.Sin(wa * theta) / Math.Sin(theta);
                wb = Math.Sin(wb * theta) / Math.Sin(theta);
            }
            var q = new Quaternion((float)(_a.x * wa + _b.x * wb), (float)(_a.y * wa + _b.y * wb), (float)(_a.z * wa + _b.z * wb), (float)(_a.w * wa + _b.w * wb));
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        public static Quaternion operator *(Quaternion _a, Quaternion _b)
        {
            return new Quaternion(
                _a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
                _a.w * _b.y - _a.x * _b.z + _a.y * _b.w + _a.z * _b.x,
                _a.w * _b.z + _a.x * _b.y - _a.y * _b.x + _a.z * _b.w,
                _a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
        }

        public static Vector3 operator *(Quaternion _q, Vector3 _v)
        {
            // v + w t + q x t, with t = 2 (q x v).
            var t = new Vector3(2f * (_q.y * _v.z - _q.z * _v.y), 2f * (_q.z * _v.x - _q.x * _v.z), 2f * (_q.x * _v.y - _q.y * _v.x));
            return _v + t * _q.w + new Vector3(_q.y * t.z - _q.z * t.y, _q.z * t.x - _q.x * t.z, _q.x * t.y - _q.y * t.x);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float _value, float _min, float _max) => _value < _min ? _min : _value > _max ? _max : _value;

        public static int Clamp(int _value, int _min, int _max) => _value < _min ? _min : _value > _max ? _max : _value;

        public static float Abs(float _value) => Math.Abs(_value);

        public static float Floor(float _value) => (float)Math.Floor(_value);

        public static float Ceil(float _value) => (float)Math.Ceiling(_value);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        /// <summary>
        /// A given seed yields System.Random's sequence, not the one Unity's own generator gives
        /// for that seed.
        /// </summary>
        public static void InitState(int _seed) => random = new System.Random(_seed);

        // Max exclusive; min when max <= min.
        public static int Range(int _min, int _max) => _max <= _min ? _min : random.Next(_min, _max);

        // Both ends inclusive.
        public static float Range(float _min, float _max) => _min + (float)(random.Next() / (double)(int.MaxValue - 1)) * (_max - _min);
    }
}
