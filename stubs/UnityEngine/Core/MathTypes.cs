// Stand-in for UnityEngine's Mathf, Color, Rect, Random (seedable xorshift128), AnimationCurve and Keyframe, with Unity's semantics.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static readonly float Epsilon = float.Epsilon;
        internal static string F1(float v) => v.ToString("F1", CultureInfo.InvariantCulture);

        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Tan(float f) => (float)Math.Tan(f);
        public static float Abs(float f) => Math.Abs(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);
        public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Abs(t - length); }
        public static float SmoothStep(float from, float to, float t) { t = Clamp01(t); t = -2f * t * t * t + 3f * t * t; return to * t + from * (1f - t); }
    }

    [Serializable]
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public static Color blue => new Color(0, 0, 1, 1);
        public static Color yellow => new Color(1f, 0.921568632f, 0.0156862754f, 1f);
        public static Color clear => new Color(0, 0, 0, 0);
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
        /// <summary>
        /// Channels are compared exactly here, while Unity's Color == compares them as a Vector4
        /// with a small tolerance, so colors that are nearly equal and count as equal in Unity
        /// differ here.
        /// </summary>
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object o) => o is Color c && this == c;
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    }

    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    // Seeded xorshift128 like the engine's; Engine.Reset reseeds it with 0, so runs repeat.
    public static class Random
    {
        static uint s0, s1, s2, s3;
        /// <summary>
        /// Unity picks a fresh seed at startup, while this stub starts from seed 0.
        /// </summary>
        static Random() { InitState(0); }
        public static void InitState(int seed)
        {
            s0 = (uint)seed; s1 = s0 * 1812433253u + 1u; s2 = s1 * 1812433253u + 1u; s3 = s2 * 1812433253u + 1u;
        }
        static uint Next()
        {
            uint t = s0 ^ (s0 << 11); s0 = s1; s1 = s2; s2 = s3;
            return s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
        }
        // In [0, 1], both ends included.
        public static float value => (Next() & 0x7FFFFF) / 8388607f;
        public static float Range(float min, float max) => min + (max - min) * value;
        // max excluded (min when equal); with max < min the result lies in (max, min].
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max < min) return max + 1 + (int)(Next() % (uint)(min - max));
            return min + (int)(Next() % (uint)(max - min));
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    // Cubic hermite with flat tangents between keys (given in time order); clamped to the first/last key outside the range.
    [Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// The array here is shared as it is, while Unity's keys is a property that returns a copy,
        /// so editing its elements there changes nothing until it is assigned back.
        /// </summary>
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public int length => keys.Length;
        public Keyframe this[int i] => keys[i];
        public float Evaluate(float t)
        {
            // With no keys this throws, while Unity's Evaluate returns 0 for an empty curve.
            if (t <= keys[0].time) return keys[0].value;
            Keyframe last = keys[keys.Length - 1];
            if (t >= last.time) return last.value;
            int i = 0;
            while (t > keys[i + 1].time) i++;
            Keyframe k0 = keys[i], k1 = keys[i + 1];
            float s = (t - k0.time) / (k1.time - k0.time), s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * k0.value + (-2 * s3 + 3 * s2) * k1.value;
        }
    }
}
