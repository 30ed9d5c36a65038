// Stand-in for Unity's value types and static services: vectors, colour, Mathf, Random, Time,
// Input, PlayerPrefs (a plain text file), Debug, Application and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 left => new Vector3(-1, 0, 0);

        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        public static float PingPong(float t, float length) => length - Math.Abs(t - 2 * length * MathF.Floor(t / (2 * length)) - length);
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        /// <summary>
        /// The button argument is ignored here, so every button reads the engine's one mouse state,
        /// unlike Unity, which reports the button asked for.
        /// </summary>
        public static bool GetMouseButton(int button) => Engine.MouseHeld;

        public static bool GetMouseButtonUp(int button) => Engine.MouseReleased;

        public static bool GetKeyDown(KeyCode key) => Engine.KeyDown(key);
    }

    // Read from the file at first use, written on Save, one `key=value` a line.
    public static class PlayerPrefs
    {
        private static string path;
        private static Dictionary<string, int> data;

        private static Dictionary<string, int> Data => data ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        internal static void Open(string file)
        {
            path = file;
            data = null;
        }

        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Data[key] = value;

        public static bool HasKey(string key) => Data.ContainsKey(key);

        /// <summary>
        /// Prefs reach the file only through this call, unlike Unity, which also writes them when
        /// the application quits.
        /// </summary>
        public static void Save() => File.WriteAllLines(path, Data.Select(p => p.Key + "=" + p.Value));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
    }

    public enum RuntimePlatform
    {
        Android = 11
    }

    // The stand-in plays the part of the Android player.
    public static class Application
    {
        /// <summary>
        /// Fixed to Android in this stub, unlike Unity, which reports the platform the player runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
