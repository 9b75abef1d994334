// Stand-in for the Unity engine's services (UnityEngine): time, input, random numbers, the log,
// the application, saved preferences, resources, physics queries and the cursor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine {
    internal static class Json {
        internal static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    }

    public static class Time {
        internal static float time;
        /// <summary>
        /// Fixed at one sixtieth of a second whatever real time passes, unlike Unity, which
        /// measures each frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float smoothDeltaTime => deltaTime;
    }

    public enum KeyCode { Tab, Return, Escape }

    public static class Input {
        public static Vector3 mousePosition => Engine.mousePosition;
        public static bool anyKeyDown => Engine.keysDown.Count > 0 || Engine.mouseDown;
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
        /// <summary>
        /// Only the left button (0) is tracked, and other buttons always read false, where Unity
        /// reports them.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && Engine.mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.mouseUp;
    }

    public static class Random {
        static System.Random random = new System.Random();
        internal static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug {
        public static void Log(object message) => Engine.Print(message?.ToString());
        public static void LogError(object message) => Engine.Print("[error] " + message);
    }

    public static class Application {
        public static int targetFrameRate;
        public static void Quit() => Engine.Quit();
        /// <summary>
        /// Prints the call as a [page] line instead of invoking a browser JavaScript function, as
        /// Unity does in a web player.
        /// </summary>
        public static void ExternalCall(string functionName, params object[] args) =>
            Engine.Print("[page] " + functionName + "(" + string.Join(", ", args.Select(a => JsonSerializer.Serialize(a?.ToString(), Json.options))) + ")");
    }

    // Kept in one JSON file, written on each change.
    public static class PlayerPrefs {
        internal static string path = "playerprefs.json";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values => values ??= File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key) => Values.TryGetValue(key, out string v) ? v : "";
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(values, Json.options));
    }

    public class TextAsset : Object {
        public string text { get; internal set; }
        public override string ToString() => text;
    }

    public class Sprite : Object { }

    public class Texture2D : Object { }

    // Reads the Resources/ folder: .json and .txt files are text assets, .png files sprites.
    public static class Resources {
        static Object LoadFile(string file) {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file)) {
                case ".json": case ".txt": return new TextAsset { name = name, text = File.ReadAllText(file) };
                // A .png becomes an empty Sprite, so Load<Texture2D> on an image gives null where
                // Unity loads a texture.
                case ".png": return new Sprite { name = name };
                default: return null;
            }
        }

        public static Object[] LoadAll(string path) {
            string dir = Path.Combine(Engine.resourcesPath, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(LoadFile).Where(o => o != null).ToArray();
        }

        public static T Load<T>(string path) where T : Object {
            string dir = Path.Combine(Engine.resourcesPath, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            if (file == null) return null;
            return LoadFile(file) as T;
        }
    }

    public static class Physics {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Engine.Raycast(ray, out hitInfo, maxDistance);
    }

    public static class LayerMask {
        static List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string layerName) {
            // An unknown name is appended and gets a new index, while Unity returns -1 for an
            // undefined layer.
            if (!layers.Contains(layerName)) layers.Add(layerName);
            return layers.IndexOf(layerName);
        }
    }

    public enum CursorMode { Auto }

    public static class Cursor {
        internal static Texture2D current;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
    }
}
