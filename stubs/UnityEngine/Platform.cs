// Stand-in for the Unity engine: Time, Input, Application, Debug, PlayerPrefs, JsonUtility,
// Resources, TextAsset, WWW, AsyncOperation and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Each Advance call moves time by this fixed sixtieth of a second, whatever the real clock
        /// does, where Unity measures frame time from the clock; realtimeSinceStartup here is just
        /// frames times this step.
        /// </summary>
        internal const double frame = 1.0 / 60.0;
        static double m_Time, m_Unscaled, m_Fixed;
        static float m_Delta;
        static int m_Frames;
        internal static bool inFixed;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        public static float deltaTime { get { return inFixed ? fixedDeltaTime : m_Delta; } }
        public static float time { get { return (float)(inFixed ? m_Fixed : m_Time); } }
        public static float realtimeSinceStartup { get { return (float)m_Unscaled; } }
        public static int frameCount { get { return m_Frames; } }

        internal static void Advance()
        {
            m_Frames++;
            m_Unscaled += frame;
            m_Delta = (float)frame * timeScale;
            m_Time += frame * timeScale;
        }

        internal static bool NextFixedStep()
        {
            if (m_Fixed + fixedDeltaTime > m_Time + 1E-6) return false;
            m_Fixed += fixedDeltaTime;
            return true;
        }

        internal static void Reset()
        {
            m_Time = m_Unscaled = m_Fixed = 0;
            m_Delta = 0f;
            m_Frames = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        internal static Touch? touch;
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        /// <summary>
        /// At most one touch exists in this stub, held in the touch field, where Unity reports
        /// every finger on the screen.
        /// </summary>
        public static int touchCount { get { return touch.HasValue ? 1 : 0; } }
        public static Touch[] touches { get { return touch.HasValue ? new[] { touch.Value } : new Touch[0]; } }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        internal static void EndFrame()
        {
            keysUp.Clear();
            if (!touch.HasValue) return;
            Touch t = touch.Value;
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                touch = null;
                return;
            }
            t.phase = TouchPhase.Stationary;
            t.deltaPosition = Vector2.zero;
            touch = t;
        }

        internal static void Reset()
        {
            touch = null;
            keysUp.Clear();
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian,
        Italian, Japanese, Korean, Unknown = 42
    }

    public static class Application
    {
        /// <summary>
        /// Always English in this stub, whereas Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static string persistentDataPath
        {
            get { return Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "save"); }
        }

        /// <summary>
        /// Only prints the URL in this stub; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.Print("[url] " + url); }
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Print("[log] " + (message ?? "Null")); }
        /// <summary>
        /// Errors go out as ordinary log lines here, with no separate error level as in Unity's
        /// console.
        /// </summary>
        public static void LogError(object message) { Log(message); }
    }

    public static class PlayerPrefs
    {
        class Data
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static Data data;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Data D
        {
            get
            {
                if (data == null) Load();
                return data;
            }
        }

        internal static void Load()
        {
            data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath), options) : new Data();
        }

        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(D, options));
        }

        static void Remove(string key)
        {
            D.ints.Remove(key);
            D.strings.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0) { int v; return D.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return D.strings.TryGetValue(key, out v) ? v : defaultValue; }
        /// <summary>
        /// Each set writes the whole file at once in this stub, where Unity keeps changes in memory
        /// until Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); D.ints[key] = value; Write(); }
        public static void SetString(string key, string value) { Remove(key); D.strings[key] = value; Write(); }
        public static bool HasKey(string key) { return D.ints.ContainsKey(key) || D.strings.ContainsKey(key); }
        public static void DeleteAll() { data = new Data(); Write(); }
        public static void Save() { Write(); }
    }

    // Public and [SerializeField] fields only, as Unity's JsonUtility.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions(options) { WriteIndented = true };

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                FieldInfo f = info.Properties[i].AttributeProvider as FieldInfo;
                if (f == null || f.IsDefined(typeof(NonSerializedAttribute), false)) info.Properties.RemoveAt(i);
            }
            // GetFields on this type alone misses private [SerializeField] fields declared in base
            // classes, which Unity's JsonUtility does serialize.
            foreach (FieldInfo f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (!f.IsDefined(typeof(SerializeField), false)) continue;
                JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                p.Set = f.SetValue;
                info.Properties.Add(p);
            }
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint) { return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
        public static object FromJson(string json, Type type) { return JsonSerializer.Deserialize(json, type, options); }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load<Object>(path); }

        // Registered assets first; text files come from Resources/ next to the program.
        public static T Load<T>(string path) where T : Object
        {
            foreach (KeyValuePair<string, Object> r in EngineHost.resources)
                if (r.Key == path && r.Value is T) return (T)r.Value;
            // Only files ending .txt, .csv or .json load as text here; Unity also reads other text
            // extensions such as .bytes and .xml.
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in new[] { ".txt", ".csv", ".json" })
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file)) return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (KeyValuePair<string, Object> r in EngineHost.resources)
                if ((r.Key == path || r.Key.StartsWith(path + "/")) && r.Value is T) list.Add((T)r.Value);
            return list.ToArray();
        }
    }

    // Reads file:// URLs and paths, and http(s) from the local machine only; done on a later frame.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly int m_Frame;
        readonly byte[] m_Bytes;
        readonly string m_Error;
        Texture2D m_Texture;

        /// <summary>
        /// The whole download runs synchronously in this constructor and non-loopback hosts fail
        /// with an error, whereas Unity's WWW fetches from any host in the background.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            m_Frame = Time.frameCount;
            try
            {
                Uri uri;
                bool absolute = Uri.TryCreate(url, UriKind.Absolute, out uri);
                if (absolute && (uri.Scheme == "http" || uri.Scheme == "https"))
                {
                    if (!uri.IsLoopback) throw new Exception("Cannot resolve destination host");
                    HttpResponseMessage response = client.GetAsync(uri).Result;
                    m_Bytes = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                else m_Bytes = File.ReadAllBytes(absolute && uri.IsFile ? uri.LocalPath : url);
            }
            catch (Exception e)
            {
                m_Error = e.Message;
                m_Bytes = new byte[0];
            }
        }

        public string url { get; private set; }
        public bool isDone { get { return Time.frameCount > m_Frame; } }
        public string error { get { return m_Error; } }
        public string text { get { return new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true).ReadToEnd(); } }

        public Texture2D texture
        {
            get
            {
                if (m_Texture != null) return m_Texture;
                // No pixels are decoded, unlike Unity: a PNG yields an empty texture sized from
                // its header, and any other data an 8 by 8 one.
                bool png = m_Bytes.Length >= 24 && m_Bytes[1] == 'P' && m_Bytes[2] == 'N' && m_Bytes[3] == 'G';
                m_Texture = new Texture2D(png ? BigEndian(16) : 8, png ? BigEndian(20) : 8);
                m_Texture.name = Path.GetFileNameWithoutExtension(url);
                return m_Texture;
            }
        }

        int BigEndian(int at) { return m_Bytes[at] << 24 | m_Bytes[at + 1] << 16 | m_Bytes[at + 2] << 8 | m_Bytes[at + 3]; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool m_Done;
        public bool allowSceneActivation = true;
        public bool isDone { get { return m_Done; } }
        /// <summary>
        /// Progress here jumps from 0.9 straight to 1, where Unity's climbs while the scene loads
        /// and stops at 0.9 only while activation is held back.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0.9f; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene replaces the current one at the next frame boundary once activation is allowed.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            EngineHost.loads.Add(op);
            return op;
        }
    }
}
