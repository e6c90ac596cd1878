// Stand-in for UnityEngine.Mathf and UnityEngine.Random.
using System;

namespace UnityEngine
{
    public struct Mathf
    {
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0, 1); }
    }

    public static class Random
    {
        /// <summary>
        /// Unity's Random.InitState and Random.state have no counterpart here, so this sequence
        /// cannot be seeded or replayed.
        /// </summary>
        private static readonly System.Random s_Random = new System.Random();

        public static float value
        {
            get { return (float)s_Random.NextDouble(); }
        }

        /// <summary>min inclusive, max inclusive.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)s_Random.NextDouble() * (max - min);
        }

        /// <summary>min inclusive, max exclusive (min when max is not above it).</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_Random.Next(min, max);
        }
    }
}
