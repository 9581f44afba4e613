// Stand-in for Unity's engine: time, input (set by the host for each frame), screen, camera,
// application, debug log, PlayerPrefs and Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// This is read-only and equals the host's frame time. In Unity it is a settable value,
        /// 0.02 seconds by default.
        /// </summary>
        public static float fixedDeltaTime => Engine.FrameTime;
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode { Return = 13 }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly StringBuilder typed = new StringBuilder();
        static bool reset;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>Host: presses or releases a button ("Fire1", "Cancel", …), a mouse button
        /// ("mouse 0") or a key ("Return"); the change holds for the next frame.</summary>
        internal static void Set(string name, bool pressed)
        {
            if (pressed && held.Add(name)) down.Add(name);
            if (!pressed && held.Remove(name)) up.Add(name);
        }
        internal static void SetAxis(string name, float value) => axes[name] = value;
        internal static void Type(string text) => typed.Append(text);
        internal static string TakeTyped() { string s = typed.ToString(); typed.Clear(); return s; }

        internal static void EndFrame()
        {
            down.Clear(); up.Clear(); axes.Clear(); reset = false;
        }
        internal static void Reset()
        {
            held.Clear(); EndFrame(); typed.Clear(); mousePosition = Vector3.zero;
        }

        public static bool anyKey => !reset && held.Count > 0;
        public static bool GetButton(string name) => !reset && held.Contains(name);
        public static bool GetButtonDown(string name) => !reset && down.Contains(name);
        public static bool GetButtonUp(string name) => !reset && up.Contains(name);
        public static bool GetKey(KeyCode key) => !reset && held.Contains(key.ToString());
        public static bool GetMouseButton(int button) => GetButton("mouse " + button);
        public static bool GetMouseButtonDown(int button) => GetButtonDown("mouse " + button);
        public static bool GetMouseButtonUp(int button) => GetButtonUp("mouse " + button);
        public static float GetAxis(string name) => !reset && axes.TryGetValue(name, out float v) ? v : 0f;
        public static void ResetInputAxes() => reset = true;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// This is always 1920 by 1080, as are the display's system sizes. Unity reports the
        /// monitor's actual mode.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public class Display
    {
        public static Display[] displays { get; } = { new Display() };
        public int systemWidth => 1920;
        public int systemHeight => 1080;
        public void SetParams(int width, int height, int x, int y) { }
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;

        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.components)
                    if (c is Camera cam && cam.IsLive && cam.isActiveAndEnabled && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        /// <summary>
        /// This maps orthographically around the camera's position only: rotation, the orthographic
        /// flag and field of view are not used, and z is added as is. Unity uses the full camera
        /// projection. For example, with a 1920 by 1080 screen, size 5 and the camera at the
        /// origin, pixel (1920, 1080) gives (8.89, 5, 0).
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float aspect = Screen.width / (float)Screen.height;
            return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                c.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, c.z + p.z);
        }

        /// <summary>Host: the screen pixel at which a world point shows.</summary>
        internal Vector2 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            float aspect = Screen.width / (float)Screen.height;
            return new Vector2(((w.x - c.x) / (orthographicSize * aspect) + 1f) / 2f * Screen.width,
                ((w.y - c.y) / orthographicSize + 1f) / 2f * Screen.height);
        }
    }

    public enum SystemLanguage { German = 13, English = 10, Russian = 30 }

    public static class Application
    {
        internal static readonly string defaultData = Path.Combine(AppContext.BaseDirectory, "Game_Data");
        internal static string data = defaultData;
        public static string dataPath => data;
        public static bool isEditor => false;
        /// <summary>
        /// Any culture other than Russian or German gives English. Unity reports many more
        /// languages.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                return lang == "ru" ? SystemLanguage.Russian : lang == "de" ? SystemLanguage.German : SystemLanguage.English;
            }
        }
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    // Kept in a small text file in the user's application-data folder: one "key<TAB>type<TAB>value" a line.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "unity-standin", "PlayerPrefs.txt");

        internal static void Reload() => values = null;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return values;
            }
        }

        /// <summary>
        /// Each set rewrites the whole file at once. Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "\t" + kv.Value));
        }

        static string Get(string key, string kind) =>
            Values.TryGetValue(key, out string v) && v.StartsWith(kind + "\t") ? v.Substring(kind.Length + 1) : null;

        public static int GetInt(string key, int defaultValue) =>
            int.TryParse(Get(key, "int"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue) =>
            float.TryParse(Get(key, "float"), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, "int\t" + value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float\t" + value.ToString("R", CultureInfo.InvariantCulture));
        /// <summary>
        /// Newlines become spaces, since each entry must fit on one line of the file. Unity keeps
        /// the string as given.
        /// </summary>
        public static void SetString(string key, string value) => Set(key, "string\t" + value.Replace('\n', ' '));
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes; }
        public byte[] bytes => m_bytes;
        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(m_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
    }

    // What the game loads from Resources/ in the output folder, as from a Unity project's Assets/Resources.
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only text assets load; a request for any other type gives null. Unity also loads
            // textures, sprites, audio and other assets.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
                : null;
            if (file == null) return null;
            return new TextAsset(Path.GetFileName(full), File.ReadAllBytes(file));
        }
    }
}
