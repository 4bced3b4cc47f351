// Stand-in for the Unity engine: vectors, colours, maths, time, input, logging and application state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);

        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDelta)
        {
            var gap = target - current;
            return gap.magnitude <= maxDelta ? target : current + gap.normalized * maxDelta;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3(0, 0, 0);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        // Critically damped spring toward target that reaches it in about smoothTime.
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
        {
            float omega = 2f / MathF.Max(0.0001f, smoothTime);
            float x = omega * Time.deltaTime;
            float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            var change = current - target;
            var temp = (velocity + change * omega) * Time.deltaTime;
            velocity = (velocity - temp * omega) * decay;
            return target + (change + temp) * decay;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    }

    public struct Bounds
    {
        public Vector3 center, size;

        internal static Bounds Of(Transform t, Vector2 size) => new Bounds
        {
            center = t.position,
            size = new Vector3(size.x * MathF.Abs(t.localScale.x), size.y * MathF.Abs(t.localScale.y))
        };
    }

    public static class Mathf
    {
        public static float Abs(float f) => MathF.Abs(f);
        public static float Clamp01(float f) => Math.Clamp(f, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);
        public static Color red => new Color(1, 0, 0);
        public static Color cyan => new Color(0, 1, 1);
        public static Color blue => new Color(0, 0, 1);

        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
    }

    public static class Random
    {
        // Seeded the same at every launch, so a typed run plays back the same way.
        static readonly System.Random source = new System.Random(1);
        public static int Range(int min, int maxExclusive) => source.Next(min, maxExclusive);
        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float unscaledDeltaTime { get; internal set; }
        public static float deltaTime => unscaledDeltaTime * timeScale;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; } = true;
        /// <summary>
        /// Quit here just clears isPlaying, which ends the example's input loop. Unity ignores Quit
        /// in the editor and closes a built player.
        /// </summary>
        public static void Quit() => isPlaying = false;
    }

    // A renderer stand-in: editor drawing shows nothing here.
    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public enum KeyCode { A, D, S, W, LeftArrow, RightArrow, LeftShift, Escape, Mouse0, Mouse1 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        static int Held(KeyCode a, KeyCode b) => held.Contains(a) || held.Contains(b) ? 1 : 0;

        /// <summary>
        /// Only Horizontal is mapped: D or right arrow minus A or left arrow. Any other axis gives
        /// 0 here, whereas Unity reads the Input Manager and throws for an axis it doesn't define.
        /// </summary>
        public static float GetAxisRaw(string axis) =>
            axis == "Horizontal" ? Held(KeyCode.D, KeyCode.RightArrow) - Held(KeyCode.A, KeyCode.LeftArrow) : 0;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Names parse as KeyCode member names, ignoring case, so Unity's spaced names such as
        /// "left shift" throw here.
        /// </summary>
        public static bool GetKeyDown(string name) => down.Contains(Enum.Parse<KeyCode>(name, true));
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool anyKeyDown => down.Count > 0;
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
    }
}
