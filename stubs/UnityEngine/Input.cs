// Stand-in for the game engine's touch input, event system and saved preferences, which can't be
// had here. The host sets the touches for one frame; PlayerPrefs keeps its strings in memory and
// writes them to a file only when the host names one.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        private static readonly List<Touch> _touches = new List<Touch>();

        public static Vector3 mousePosition;

        public static int touchCount { get { return _touches.Count; } }
        public static Touch GetTouch(int index) { return _touches[index]; }
        // There is no mouse here: the host sends touches.
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        // The host's touch for the next frame.
        public static void SetTouch(TouchPhase phase, Vector2 position)
        {
            _touches.Clear();
            _touches.Add(new Touch { phase = phase, position = position });
        }

        internal static void Clear()
        {
            _touches.Clear();
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values = new Dictionary<string, string>();
        private static string _file;

        public static string GetString(string key)
        {
            string value;
            return _values.TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            _values[key] = value;
        }

        public static void Save()
        {
            if (_file != null)
            {
                File.WriteAllText(_file, JsonSerializer.Serialize(_values, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = true }));
            }
        }

        // Keeps the preferences in the given file from now on, reading what it already holds.
        public static void UseFile(string path)
        {
            _file = path;
            _values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        internal static void Reset()
        {
            _values = new Dictionary<string, string>();
            _file = null;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        public GameObject currentSelectedGameObject;
    }
}
