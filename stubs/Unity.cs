// Stand-in for the Unity engine: only the members the mod calls, in plain C#.
using System;

namespace UnityEngine;

public class MonoBehaviour { }

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogException(Exception exception) => Console.WriteLine(exception);
}

public static class Random
{
    static readonly System.Random generator = new();
    /// <summary>
    /// This never returns 1, unlike Unity's Random.value, which includes it.
    /// </summary>
    public static float value => (float)generator.NextDouble();
}

public static class Mathf
{
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Max(0f, Math.Min(1f, t));
    public static float InverseLerp(float a, float b, float value) => a == b ? 0f : Math.Max(0f, Math.Min(1f, (value - a) / (b - a)));
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }

    /// <summary>
    /// This gives zero only at length exactly 0, while Unity also gives zero for very short
    /// vectors.
    /// </summary>
    public Vector2 normalized { get { float length = Distance(this, default); return length > 0f ? this / length : default; } }

    public static float Distance(Vector2 a, Vector2 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
    public override string ToString() => $"({x:0.00}, {y:0.00})";
}
