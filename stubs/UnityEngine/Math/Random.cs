// Stand-in for the Unity engine: Random, a seeded xorshift128 generator shared by the game.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;
        static int lastSeed;
        static Random() { InitState(Environment.TickCount); }

        public static void InitState(int seed)
        {
            lastSeed = seed;
            uint v = (uint)seed;
            s0 = v; s1 = s0 * 1812433253u + 1u; s2 = s1 * 1812433253u + 1u; s3 = s2 * 1812433253u + 1u;
            if ((s0 | s1 | s2 | s3) == 0) s0 = 1;
        }
        [Obsolete("Use InitState")]
        public static int seed { get => lastSeed; set => InitState(value); }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }
        public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            return min < max ? (int)(min + Next() % (uint)(max - min)) : (int)(min - Next() % (uint)(min - max));
        }
        public static Vector2 insideUnitCircle
        {
            get { float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
        public static Quaternion rotation
        {
            get
            {
                float u = value, v = Range(0f, 2f * Mathf.PI), w = Range(0f, 2f * Mathf.PI), a = Mathf.Sqrt(1f - u), b = Mathf.Sqrt(u);
                return new Quaternion(a * Mathf.Sin(v), a * Mathf.Cos(v), b * Mathf.Sin(w), b * Mathf.Cos(w));
            }
        }
        public static Quaternion rotationUniform => rotation;
    }
}
