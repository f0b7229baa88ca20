// Stand-in for Unity's Mathf, Random (seeded, reset by Engine.Reset), Rect and Bounds.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int i) { return Math.Abs(i); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
    }

    public static class Random
    {
        static System.Random s_Random = new System.Random(0);

        public static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }

        // Ints: max excluded (min returned when max <= min).
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_Random.Next(min, max);
        }
    }

    public struct Rect
    {
        /// <summary>
        /// All four arguments are dropped and the struct keeps no fields, unlike Unity's Rect,
        /// which stores the position and size.
        /// </summary>
        public Rect(float x, float y, float width, float height)
        {
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 size
        {
            get { return m_Extents * 2f; }
        }

        public Vector3 min { get { return center - m_Extents; } }
        public Vector3 max { get { return center + m_Extents; } }

        public bool Contains(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }
    }
}
