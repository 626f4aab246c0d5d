// Plain stand-in for the engine's platform parts (not the engine): camera, screen, application,
// console, saved preferences in a file, and resources read from the game's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera: orthographicSize is half the view's height in world units.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => World.Active().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / (2 * orthographicSize * aspect) + 0.5f, (position.y - eye.y) / (2 * orthographicSize) + 0.5f, position.z - eye.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - 0.5f) * 2 * orthographicSize * aspect, eye.y + (position.y - 0.5f) * 2 * orthographicSize, eye.z + position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));

        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(position), new Vector3(0, 0, 1));
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        /// <summary>
        /// A fixed 160 here, unlike Unity, which reports the device's dpi, or 0 when it cannot find
        /// it.
        /// </summary>
        public static float dpi => 160;
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// Always "1.0" here, unlike Unity, which returns the version set in the player settings.
        /// </summary>
        public static string version => "1.0";

        /// <summary>
        /// No browser here: the address is printed.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

        /// <summary>
        /// No renderer here: nothing is captured, the file name is printed.
        /// </summary>
        public static void CaptureScreenshot(string filename) => Console.WriteLine("CaptureScreenshot " + filename);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        /// <summary>
        /// Draws nothing here, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    /// <summary>
    /// Saved preferences, written to the file at FilePath on every change, so they survive a
    /// restart of the program.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string filePath = "playerprefs.txt";

        public static string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                Reload();
            }
        }

        internal static void Reload()
        {
            values.Clear();
            if (!File.Exists(filePath))
                return;
            foreach (string line in File.ReadAllLines(filePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string value = Unescape(parts[2]);
                values[Unescape(parts[1])] = parts[0] == "i" ? int.Parse(value) : parts[0] == "f" ? float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : value;
            }
        }

        static void Write()
        {
            File.WriteAllLines(filePath, values.Select(v => (v.Value is int ? "i" : v.Value is float ? "f" : "s") + "\t" + Escape(v.Key) + "\t" + Escape(Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture))));
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");

        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        static void Set(string key, object value)
        {
            values[key] = value;
            Write();
        }

        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static int GetInt(string key) => Get(key, 0);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static float GetFloat(string key) => Get(key, 0f);
        public static void SetString(string key, string value) => Set(key, value);
        public static string GetString(string key) => Get(key, "");
        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteAll()
        {
            values.Clear();
            Write();
        }
    }

    /// <summary>
    /// Loads name.png from the game's Resources folder beside the program; null when absent.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public static T Load<T>(string path) where T : Object
        {
            // Only Sprite loads here; any other type gives null, unlike Unity, which loads any
            // asset type stored under Resources.
            if (typeof(T) != typeof(Sprite) || !File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")))
                return null;
            if (!sprites.TryGetValue(path, out Sprite sprite))
                sprites[path] = sprite = new Sprite(path);
            return (T)(Object)sprite;
        }
    }
}
