// Stand-in for the game engine's services (UnityEngine): logging, application, preferences, screen,
// time, input, system information and textures. Only what src/ calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { write(message, LogType.Log); }
        public static void LogWarning(object message) { write(message, LogType.Warning); }
        public static void LogError(object message) { write(message, LogType.Error); }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
            Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        private static void write(object message, LogType type)
        {
            var text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            // Only warnings, errors and asserts carry a stack trace, which skips write and its
            // caller; plain Log messages pass an empty one, though Unity by default gives script
            // stack traces for them too.
            var stackTrace = type == LogType.Log ? "" : new System.Diagnostics.StackTrace(2, false).ToString();
            Application.RaiseLog(text, stackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceivedThreaded;
        public static int targetFrameRate = -1;
        private static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Inspector");
        private static string versionValue;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        public static string persistentDataPath
        {
            get { return dataPath; }
            internal set { dataPath = value; }
        }

        /// <summary>
        /// The version of the player's scripts: the assembly that holds its MonoBehaviours.
        /// </summary>
        public static string version
        {
            get
            {
                if (versionValue == null)
                {
                    var scripts = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a != typeof(Object).Assembly
                        && a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")
                        && a.GetTypes().Any(t => t.IsSubclassOf(typeof(MonoBehaviour)) && !t.IsAbstract));
                    // An assembly with no informational version gives "0.0.0", and text after '+'
                    // is dropped, so "1.4.2+build" gives "1.4.2"; Unity instead reports the
                    // version set in the player settings.
                    var informational = scripts?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? "0.0.0";
                    versionValue = informational.Split('+')[0];
                }
                return versionValue;
            }
        }

        public static void OpenURL(string url)
        {
            // Only prints the address; no browser is opened as Unity would.
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string file
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, string> prefs
        {
            get
            {
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        private static string get(string key, char type)
        {
            return prefs.TryGetValue(key, out var value) && value[0] == type ? value.Substring(2) : null;
        }

        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void SetString(string key, string value) { prefs[key] = "s:" + value; }
        public static void SetInt(string key, int value) { prefs[key] = "i:" + value; }
        public static void SetFloat(string key, float value) { prefs[key] = "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return get(key, 's') ?? defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return get(key, 'i') is string s ? int.Parse(s) : defaultValue; }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return get(key, 'f') is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }

        internal static void Reload()
        {
            values = null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 unless set from inside this assembly; Unity reports the actual
        /// window size.
        /// </summary>
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Kept in memory only; the operating system's clipboard is neither read nor written,
        /// unlike in Unity.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }

    public static class SystemInfo
    {
        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                return OperatingSystem.IsWindows() ? OperatingSystemFamily.Windows
                    : OperatingSystem.IsMacOS() ? OperatingSystemFamily.MacOSX
                    : OperatingSystem.IsLinux() ? OperatingSystemFamily.Linux
                    : OperatingSystemFamily.Other;
            }
        }
    }

    public enum KeyCode
    {
        None, Backspace, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter, UpArrow, DownArrow, RightArrow, LeftArrow,
        Mouse0, Mouse1, Mouse2
    }

    /// <summary>
    /// What Host reports between two frames is seen during the next frame.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static readonly List<(KeyCode key, bool pressed)> Pending = new List<(KeyCode, bool)>();
        internal static float PendingScroll;

        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta { get; private set; }

        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        internal static void BeginFrame()
        {
            foreach (var (key, pressed) in Pending)
            {
                if (pressed && held.Add(key))
                {
                    down.Add(key);
                }
                else if (!pressed && held.Remove(key))
                {
                    up.Add(key);
                }
            }
            Pending.Clear();
            mouseScrollDelta = new Vector2(0, PendingScroll);
            PendingScroll = 0;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            mouseScrollDelta = Vector2.zero;
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            Pending.Clear();
            PendingScroll = 0;
        }
    }

    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }

        public Vector2 texelSize
        {
            get { return new Vector2(1f / width, 1f / height); }
        }
    }

    /// <summary>
    /// Pixels are kept in memory, rows bottom to top; nothing is drawn.
    /// </summary>
    public class Texture2D : Texture
    {
        private Color32[] pixels;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        /// <summary>
        /// mipChain is ignored and no mip levels are kept; only the level-0 pixels exist.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
            return true;
        }

        public void LoadRawTextureData(byte[] data)
        {
            var size = format == TextureFormat.RGB24 ? 3 : 4;
            if (data.Length < pixels.Length * size)
            {
                throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            }
            for (var i = 0; i < pixels.Length; i++)
            {
                pixels[i] = new Color32(data[i * size], data[i * size + 1], data[i * size + 2], size == 4 ? data[i * size + 3] : (byte)255);
            }
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
        /// <summary>
        /// No clamping or wrapping: an x at or past width reads from the next row, and out-of-range
        /// rows throw, where Unity clamps or repeats the coordinates according to the texture's
        /// wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        public void Apply() { }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // All arguments are ignored and an empty Sprite comes back, holding no texture, rect
            // or pivot.
            return new Sprite();
        }
    }
}
