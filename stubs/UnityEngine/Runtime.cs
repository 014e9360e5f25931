// Stand-in for the Unity engine's runtime services: Time, Debug, Application, PlayerPrefs (kept in
// a file), Input (values the host sets), Screen, SystemInfo, RenderSettings, Gizmos, WWW and Physics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine {
    /// <summary>
    /// Here realtimeSinceStartup is the scaled game time, so it stops when timeScale is 0. In Unity
    /// it is real time since startup and ignores timeScale.
    /// </summary>
    public static class Time {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => time;
        internal static void Advance(float dt) {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; timeScale = 1f; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug {
        /// <summary>Every line logged, for the host to read.</summary>
        public static readonly List<string> Lines = new List<string>();
        public static bool Echo;
        static void Write(string kind, object message) {
            string line = kind + message;
            lock (Lines) Lines.Add(line);
            if (Echo) Console.WriteLine(line);
        }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Exception: ", e); }
        /// <summary>
        /// DrawLine and DrawRay draw nothing in this stub. In Unity they draw the line in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static bool isDebugBuild => true;
    }

    public enum RuntimePlatform { WindowsEditor, OSXEditor, LinuxEditor, Android, IPhonePlayer, WindowsPlayer, LinuxPlayer }

    public static class Application {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string dataPath = Path.Combine(Path.GetTempPath(), "frog-data");
        public static string persistentDataPath => dataPath;
        public static string productName = "Frog";
        public static int targetFrameRate = -1;
        public static bool isPlaying => true;
        /// <summary>Every address opened, for the host to read; nothing is opened here.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        public static void LoadLevel(string name) { Host.LoadScene(name); }
        public static string loadedLevelName => Host.currentScene;
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    /// <summary>Preferences kept in an XML file, so they are there after a restart of the program.</summary>
    public static class PlayerPrefs {
        /// <summary>The file; the host may point it elsewhere (FROG_PREFS in the environment does too).</summary>
        public static string FilePath = Environment.GetEnvironmentVariable("FROG_PREFS")
            ?? Path.Combine(Path.GetTempPath(), "frog-playerprefs.xml");
        static Dictionary<string, object> values;
        static string loadedFrom;

        static Dictionary<string, object> Values {
            get {
                if (values != null && loadedFrom == FilePath) return values;
                values = new Dictionary<string, object>();
                loadedFrom = FilePath;
                if (File.Exists(FilePath))
                    foreach (var e in XDocument.Load(FilePath).Root.Elements("pref")) {
                        string k = (string)e.Attribute("key"), v = e.Value;
                        values[k] = (string)e.Attribute("type") switch {
                            "int" => int.Parse(v),
                            "float" => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture),
                            _ => v
                        };
                    }
                return values;
            }
        }

        public static void Save() {
            var root = new XElement("prefs", Values.Select(p => new XElement("pref",
                new XAttribute("key", p.Key),
                new XAttribute("type", p.Value is int ? "int" : p.Value is float ? "float" : "string"),
                p.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString())));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            new XDocument(root).Save(FilePath);
        }
        /// <summary>
        /// This stub writes every change to the file at once. Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    /// <summary>Input that the host sets: axes, mouse position and buttons pressed this frame.</summary>
    public static class Input {
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static readonly HashSet<int> MouseButtonsDown = new HashSet<int>();
        public static Vector3 mousePosition;
        /// <summary>
        /// An axis the host never set reads 0 in this stub. Unity throws for an axis name that is
        /// not set up.
        /// </summary>
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out var v) ? v : 0f;
        /// <summary>
        /// GetMouseButtonDown reads the same set as GetMouseButton, so it stays true for as long as
        /// the host keeps the button in the set. In Unity it is true only in the frame of the
        /// press.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => MouseButtonsDown.Contains(button);
        public static bool GetMouseButton(int button) => MouseButtonsDown.Contains(button);
        internal static void Reset() { Axes.Clear(); MouseButtonsDown.Clear(); mousePosition = Vector3.zero; }
    }

    public static class Screen {
        public static int width = 1920;
        public static int height = 1080;
        public static int sleepTimeout;
    }

    public static class SystemInfo {
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string deviceModel = "Host";
        public static string deviceUniqueIdentifier = "host-device";
        public static bool supportsImageEffects = true;
    }

    public static class RenderSettings {
        public static bool fog;
        public static Color fogColor = Color.white;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
        public static float fogDensity;
    }

    public static class Gizmos {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class WWW {
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
    }

    public struct RaycastHit {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider?.transform;
    }

    public static class Physics {
        /// <summary>Every enabled collider whose bounds the ray meets within maxDistance.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity) =>
            Host.Colliders().Select(c => (c, hit: c.bounds.IntersectRay(ray, out float d), d))
                .Where(x => x.hit && x.d <= maxDistance)
                .Select(x => new RaycastHit { collider = x.c, distance = x.d, point = ray.GetPoint(x.d) }).ToArray();
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity) =>
            RaycastAll(new Ray(origin, direction), maxDistance);
    }
}
