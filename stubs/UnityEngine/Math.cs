// A plain stand-in for the Unity engine: vectors, rotations kept as Euler angles, Mathf and a seeded Random.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    /// <summary>Keeps Euler angles in degrees, each from 0 to 360.</summary>
    public struct Quaternion
    {
        /// <summary>
        /// Unlike Unity's Quaternion, which holds x, y, z and w, this keeps only the wrapped Euler
        /// angles, so Transform.Rotate adds angles axis by axis rather than composing rotations.
        /// </summary>
        internal readonly Vector3 euler;

        internal Quaternion(Vector3 eulers) => euler = new Vector3(Wrap(eulers.x), Wrap(eulers.y), Wrap(eulers.z));

        public static Quaternion identity => new Quaternion(Vector3.zero);

        static float Wrap(float a) => (a % 360 + 360) % 360;

        /// <summary>Turns a vector about z, then x, then y.</summary>
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float r = MathF.PI / 180, z = q.euler.z * r, x = q.euler.x * r, y = q.euler.y * r;
            v = new Vector3(v.x * MathF.Cos(z) - v.y * MathF.Sin(z), v.x * MathF.Sin(z) + v.y * MathF.Cos(z), v.z);
            v = new Vector3(v.x, v.y * MathF.Cos(x) - v.z * MathF.Sin(x), v.y * MathF.Sin(x) + v.z * MathF.Cos(x));
            return new Vector3(v.x * MathF.Cos(y) + v.z * MathF.Sin(y), v.y, v.z * MathF.Cos(y) - v.x * MathF.Sin(y));
        }
    }

    public static class Mathf
    {
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Abs(float f) => Math.Abs(f);
    }

    /// <summary>Seeded the same on every load, so a run repeats.</summary>
    public static class Random
    {
        static System.Random random = new System.Random(0);

        internal static void Reset() => random = new System.Random(0);

        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (v.magnitude > 1);
                return v;
            }
        }
    }
}
