/*
 * Stand-in for the Unity engine's value types and static services: vectors, colours, rects, time,
 * screen, input, random numbers, logging and saved prefs. Only the members the scripts call; the
 * host sets the screen size, the keys and touches of the next frame and the prefs file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y) : this(x, y, 0)
        {
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        /// <summary>
        /// Unity's Vector3 == treats vectors as equal when they are merely very close; this stub
        /// compares the three components exactly, so values that differ by rounding compare
        /// unequal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 v && this == v;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        /// <summary>
        /// Steps at most maxDistanceDelta towards target and lands on it when it is that close.
        /// </summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var delta = target - current;
            var distance = (float) Math.Sqrt(delta.x * delta.x + delta.y * delta.y + delta.z * delta.z);
            if (distance <= maxDistanceDelta || distance == 0)
            {
                return target;
            }
            var scale = maxDistanceDelta / distance;
            return new Vector3(current.x + delta.x * scale, current.y + delta.y * scale, current.z + delta.z * scale);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black
        {
            get { return new Color(0, 0, 0, 1); }
        }

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }

    public static class Mathf
    {
        public static int Min(int a, int b)
        {
            return Math.Min(a, b);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// These setters let the host choose the screen size; Unity's Screen.width and
        /// Screen.height can only be read.
        /// </summary>
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output rather than Unity's log, so anything that redirects
        /// Console captures them.
        /// </summary>
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum KeyCode { A, D, S, W }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// What the host presses or touches holds for the next frame only.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static Touch[] touches = new Touch[0];

        public static bool multiTouchEnabled { get; set; }

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static void press(KeyCode key)
        {
            keys.Add(key);
        }

        public static void setTouches(params Touch[] next)
        {
            touches = next;
        }

        internal static void clear()
        {
            keys.Clear();
            touches = new Touch[0];
        }
    }

    /// <summary>
    /// Integers by key, kept in a file of "key=value" lines that is written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string filePath;
        private static Dictionary<string, int> values = new Dictionary<string, int>();

        public static string path
        {
            get { return filePath; }
            set
            {
                filePath = value;
                values = new Dictionary<string, int>();
                if (File.Exists(value))
                {
                    foreach (var line in File.ReadAllLines(value))
                    {
                        var parts = line.Split('=');
                        values[parts[0]] = int.Parse(parts[1], CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            // While no path has been set, values live only in memory and nothing is written; Unity
            // always keeps prefs in its own store.
            if (filePath != null)
            {
                var lines = new List<string>();
                foreach (var pair in values)
                {
                    lines.Add(pair.Key + "=" + pair.Value.ToString(CultureInfo.InvariantCulture));
                }
                File.WriteAllLines(filePath, lines);
            }
        }
    }
}
