// Stand-in for Unity's maths types: Vector3, Quaternion (kept as Euler angles: roll about z, then
// pitch about x, then yaw about y), Mathf, Color, Random, Ray and RaycastHit.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 left => new Vector3(-1, 0, 0);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        /// <summary>
        /// Any nonzero length is divided out, unlike Unity, which returns zero for vectors shorter
        /// than about 1e-5.
        /// </summary>
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Angle(Vector3 from, Vector3 to)
        {
            float m = from.magnitude * to.magnitude;
            return m == 0 ? 0 : (float)(Math.Acos(Math.Clamp(Dot(from, to) / m, -1, 1)) * 180 / Math.PI);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        public static Vector3 operator *(float k, Vector3 a) => a * k;
        /// <summary>
        /// Compares exactly, unlike Unity, whose == treats vectors within about 1e-5 of each other
        /// as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        internal Vector3 euler;
        /// <summary>
        /// The default value holds zero Euler angles, so it rotates nothing, while Unity's default
        /// Quaternion is all zeros and not the identity.
        /// </summary>
        public static Quaternion identity => default;

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            double r = Math.PI / 180, cz = Math.Cos(q.euler.z * r), sz = Math.Sin(q.euler.z * r);
            double cx = Math.Cos(q.euler.x * r), sx = Math.Sin(q.euler.x * r), cy = Math.Cos(q.euler.y * r), sy = Math.Sin(q.euler.y * r);
            double x = v.x * cz - v.y * sz, y = v.x * sz + v.y * cz, z = v.z;
            (y, z) = (y * cx - z * sx, y * sx + z * cx);
            (x, z) = (x * cy + z * sy, z * cy - x * sy);
            return new Vector3((float)x, (float)y, (float)z);
        }
    }

    public static class Mathf
    {
        public static float Round(float f) => (float)Math.Round(f);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color blue => new Color(0, 0, 1);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }
}
