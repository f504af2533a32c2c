// A stand-in for the Unity engine: its value types, input, time, logging and the components the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public Vector2 normalized
        {
            get
            {
                float length = (float)Math.Sqrt(x * x + y * y);
                return length > 1e-5f ? new Vector2(x / length, y / length) : new Vector2(0, 0);
            }
        }

        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static readonly Quaternion identity = new Quaternion { w = 1 };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, time;
    }

    /// <summary>
    /// Only None and K exist here, out of Unity's many key codes.
    /// </summary>
    public enum KeyCode { None, K }

    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        /// <summary>
        /// An unknown axis gives 0 here; Unity throws an ArgumentException for an axis that is not
        /// set up.
        /// </summary>
        public static float GetAxis(string axisName) { float value; axes.TryGetValue(axisName, out value); return value; }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        // The host presses a key for the next frame.
        public static void Press(KeyCode key) { down.Add(key); }
    }

    public static class Debug
    {
        public static readonly List<string> messages = new List<string>();

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }

        static void Write(string kind, object message)
        {
            messages.Add(kind + message);
            Console.WriteLine(kind + message);
        }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        /// <summary>
        /// Returns the first Camera of any tag; Unity's gives the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
    }

    public class Collider : Behaviour { }
    public class ScriptableObject : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, isPlaying;
        /// <summary>
        /// Only sets isPlaying, which then stays true: nothing is heard, and no clip ends as it
        /// would in Unity.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public static int StringToHash(string name) { return name.GetHashCode(); }

        // Moves the float towards value, closing the gap with time constant dampTime.
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            floats[id] = dampTime > 0 ? value + (GetFloat(id) - value) * (float)Math.Exp(-deltaTime / dampTime) : value;
        }

        public float GetFloat(int id) { float value; floats.TryGetValue(id, out value); return value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        // What OnGUI drew this frame, for the host to show.
        public static readonly List<(Rect position, string text, GUIStyle style)> labels = new List<(Rect, string, GUIStyle)>();

        public static void Label(Rect position, string text, GUIStyle style) { labels.Add((position, text, style)); }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class HideInInspector : Attribute { }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }
}
