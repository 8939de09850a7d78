// A stand-in for the Unity engine (it can't run here): vectors, rotations, colours, noise, random
// numbers, gradients and curves, with real maths.
using Num = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        internal Num.Vector3 N => new Num.Vector3(x, y, z);
        internal static Vector3 From(Num.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * System.Math.Clamp(t, 0f, 1f);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        internal Num.Quaternion N => new Num.Quaternion(x, y, z, w);
        internal static Quaternion From(Num.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);

        /// <summary>Turns about Z, then X, then Y, in degrees.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            From(Num.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion Inverse(Quaternion q) => From(Num.Quaternion.Inverse(q.N));

        /// <summary>A zero quaternion, as new Quaternion() gives, stands for no turn.</summary>
        internal Quaternion normalized => x == 0 && y == 0 && z == 0 && w == 0 ? identity : From(Num.Quaternion.Normalize(N));

        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.N * b.N);
        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(Num.Vector3.Transform(v.N, q.N));

        /// <summary>The Z, X, Y angles that Euler turns back into this rotation, each in 0..360.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                Quaternion q = normalized;
                double m00 = 1 - 2.0 * (q.y * q.y + q.z * q.z), m02 = 2.0 * (q.x * q.z + q.y * q.w);
                double m10 = 2.0 * (q.x * q.y + q.z * q.w), m11 = 1 - 2.0 * (q.x * q.x + q.z * q.z), m12 = 2.0 * (q.y * q.z - q.x * q.w);
                double m20 = 2.0 * (q.x * q.z - q.y * q.w), m22 = 1 - 2.0 * (q.x * q.x + q.y * q.y);
                // The matrix is Y(y) X(x) Z(z): m12 = -sin x, and cos x scales m02, m22, m10 and m11.
                double cosX = System.Math.Sqrt(m02 * m02 + m22 * m22);
                double ex = System.Math.Atan2(-m12, cosX);
                // Looking straight up or down, y and z turn about one axis: z is taken as 0.
                double ey = cosX > 1e-4 ? System.Math.Atan2(m02, m22) : System.Math.Atan2(-m20, m00);
                double ez = cosX > 1e-4 ? System.Math.Atan2(m10, m11) : 0;
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        static float Degrees(double radians) => (float)((radians * Mathf.Rad2Deg % 360 + 360) % 360);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);

        public float grayscale => 0.299f * r + 0.587f * g + 0.114f * b;

        /// <summary>
        /// Unity clamps t to 0..1, but this stub extrapolates when t lies outside that range.
        /// </summary>
        public static Color Lerp(Color p, Color q, float t) =>
            new Color(p.r + (q.r - p.r) * t, p.g + (q.g - p.g) * t, p.b + (q.b - p.b) * t, p.a + (q.a - p.a) * t);

        public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
    }

    public static class Mathf
    {
        public const float Deg2Rad = System.MathF.PI / 180f;
        public const float Rad2Deg = 180f / System.MathF.PI;

        public static float Sin(float f) => System.MathF.Sin(f);

        /// <summary>2-D gradient noise: smooth, 0.5 on every whole-number point, within 0..1.</summary>
        public static float PerlinNoise(float x, float y)
        {
            int ix = (int)System.MathF.Floor(x), iy = (int)System.MathF.Floor(y);
            float fx = x - ix, fy = y - iy;
            float u = Fade(fx), v = Fade(fy);
            float bottom = Lerp(Gradient(ix, iy, fx, fy), Gradient(ix + 1, iy, fx - 1, fy), u);
            float top = Lerp(Gradient(ix, iy + 1, fx, fy - 1), Gradient(ix + 1, iy + 1, fx - 1, fy - 1), u);
            // This stub picks its gradients with its own hash, so its values do not match Unity's
            // for the same input. Unity's noise may also fall slightly outside 0..1, which this
            // stub clamps away.
            return System.Math.Clamp(Lerp(bottom, top, v) * 0.7071f + 0.5f, 0f, 1f);
        }

        static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
        static float Lerp(float a, float b, float t) => a + (b - a) * t;

        static float Gradient(int ix, int iy, float dx, float dy)
        {
            uint h = unchecked((uint)ix * 374761393u + (uint)iy * 668265263u);
            h = unchecked((h ^ (h >> 13)) * 1274126177u);
            float angle = (h >> 22) / 1024f * 2 * System.MathF.PI;
            return System.MathF.Cos(angle) * dx + System.MathF.Sin(angle) * dy;
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// Here max is never returned, because NextDouble stays below 1; Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        /// <summary>The maximum is left out, as in Unity.</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    /// <summary>Blends linearly between its keys, alpha included; outside them it holds the end key.</summary>
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0) };

        public Color Evaluate(float time)
        {
            var (from, to, t) = Keys.Around(colorKeys.Length, i => colorKeys[i].time, time);
            // Alpha comes from the colour keys here, whereas Unity takes it from a gradient's
            // separate alpha keys, which this stub lacks.
            return Color.Lerp(colorKeys[from].color, colorKeys[to].color, t);
        }
    }

    static class Keys
    {
        /// <summary>The two keys around a time and how far between them it lies.</summary>
        internal static (int from, int to, float t) Around(int count, System.Func<int, float> timeOf, float time)
        {
            if (time <= timeOf(0)) return (0, 0, 0);
            for (int i = 1; i < count; i++)
            {
                if (time <= timeOf(i)) return (i - 1, i, (time - timeOf(i - 1)) / (timeOf(i) - timeOf(i - 1)));
            }
            return (count - 1, count - 1, 0);
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Blends linearly between its keys; outside them it holds the end key.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            var (from, to, t) = Keys.Around(keys.Length, i => keys[i].time, time);
            // Unity shapes the curve between keys with each key's tangents, which this stub's
            // Keyframe lacks, so values between keys can differ from Unity's.
            return keys[from].value + (keys[to].value - keys[from].value) * t;
        }
    }
}
