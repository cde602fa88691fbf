// Stand-in for the Unity engine: time, application, screen, log, input, preferences and scene loading.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Each frame lasts 1/60 s of game time.</summary>
        public static float deltaTime = 1f / 60f;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isPlaying => true;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            PlayerLoop.exceptions.Add(exception);
            Console.WriteLine("Exception: " + exception);
        }

        /// <summary>Draws nothing: there is no editor view.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// The mouse: one press at a screen point, fed by the start, is down for one frame and up the next,
    /// unless it is held: then the button stays down, the pointer where Hold puts it, until Release.
    /// There are no touches.
    /// </summary>
    public static class Input
    {
        static Vector3? pendingPress;
        static bool down;
        static bool up;
        static bool held;
        static bool heldLastFrame;

        public static bool multiTouchEnabled;
        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches => new Touch[0];

        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && (down || held);

        /// <summary>Presses the mouse at that screen point on the next frame.</summary>
        public static void Press(Vector3 screenPosition)
        {
            pendingPress = screenPosition;
        }

        /// <summary>Keeps the button down after its press, with the pointer at that screen point, until Release.</summary>
        public static void Hold(Vector3 screenPosition)
        {
            held = true;
            mousePosition = screenPosition;
        }

        public static void Release()
        {
            held = false;
        }

        internal static void BeginFrame()
        {
            up = (down || heldLastFrame) && !held;
            heldLastFrame = held;
            down = pendingPress.HasValue;
            if (down)
            {
                mousePosition = pendingPress.Value;
                up = false;
            }
            pendingPress = null;
        }

        internal static void Clear()
        {
            pendingPress = null;
            down = false;
            up = false;
            held = false;
            heldLastFrame = false;
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Values live in memory; LoadFile reads them from a file, and Save writes them back to it.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string filePath;

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();

        /// <summary>Reads the preferences kept in that file (none if it is missing); Save writes to it.</summary>
        public static void LoadFile(string path)
        {
            filePath = path;
            values.Clear();
            if (path == null || !File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                switch (parts[1])
                {
                    case "int": values[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture); break;
                    case "float": values[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture); break;
                    default: values[parts[0]] = parts[2]; break;
                }
            }
        }

        public static void Save()
        {
            if (filePath == null)
            {
                return;
            }
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                lines.Add(string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t{2}", pair.Key, type, pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : pair.Value));
            }
            File.WriteAllLines(filePath, lines);
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyAttribute : Attribute
    {
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute(float height = 8f) { }
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SelectionBaseAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of this frame the loaded scene is dropped and the named one built.</summary>
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.RequestLoad(sceneName);
        }
    }
}
