// Stand-in for the Unity engine (Application, PlayerPrefs, SystemInfo, Screen, Input, Debug, Resources, JsonUtility, WWW), so the game's scripts run without Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum SystemLanguage { Catalan, English, French, German, Italian, Portuguese, Russian, Spanish, Turkish }

    public static class Application
    {
        // The data folder: environment variable MAGNATE_DATA, default ~/.magnate (created).
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("MAGNATE_DATA");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".magnate");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Always English in this stub, whatever the machine's setting, while Unity reports the
        /// device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static bool isPlaying { get { return true; } }
        public static event Action<string, string, LogType> logMessageReceived;
        internal static void RaiseLog(string msg, string stack, LogType type) { logMessageReceived?.Invoke(msg, stack, type); }
        /// <summary>
        /// Only prints the address to the console, while Unity opens it in the system's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
        /// <summary>
        /// Does nothing here, while Unity closes a built player.
        /// </summary>
        public static void Quit() { }
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> data = new Dictionary<string, JToken>();
        static string loadedPath;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        internal static void Reload() { loadedPath = null; }
        static Dictionary<string, JToken> Data
        {
            get
            {
                var p = FilePath;
                if (p != loadedPath)
                {
                    loadedPath = p;
                    data = new Dictionary<string, JToken>();
                    try { if (File.Exists(p)) data = JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(p)) ?? data; }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs: unreadable " + p + ": " + e.Message); }
                }
                return data;
            }
        }
        /// <summary>
        /// Every set writes the whole file at once, while Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        static void Put(string key, JToken v) { Data[key] = v; Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented)); }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void SetInt(string key, int value) { Put(key, new JValue(value)); }
        public static void SetString(string key, string value) { Put(key, new JValue(value ?? "")); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? v.Value<int>() : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Data.TryGetValue(key, out var v) && v.Type == JTokenType.String ? v.Value<string>() : defaultValue; }
    }

    public static class SystemInfo
    {
        // A stable id kept in the data folder.
        public static string deviceUniqueIdentifier
        {
            get
            {
                var p = Path.Combine(Application.persistentDataPath, "device_id");
                if (File.Exists(p)) { var s = File.ReadAllText(p).Trim(); if (s.Length > 0) return s; }
                var id = Guid.NewGuid().ToString("N");
                File.WriteAllText(p, id);
                return id;
            }
        }
    }


    public static class Screen
    {
        /// <summary>
        /// Fixed portrait values that the host may set, while in Unity these are read-only and
        /// report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
    }


    public enum TouchPhase { Began, Stationary, Ended }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static TouchPhase? touchPhase;
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        internal static void BeginFrame() { keysDown.Clear(); keysDown.UnionWith(pendingKeys); pendingKeys.Clear(); }
        internal static void EndFrame() { keysDown.Clear(); }
        internal static void Reset() { touchPhase = null; pendingKeys.Clear(); keysDown.Clear(); }

        public static int touchCount { get { return touchPhase.HasValue ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !touchPhase.HasValue) throw new ArgumentException("Index out of bounds.");
            return new Touch { phase = touchPhase.Value, pressure = 1f };
        }
        public static bool touchPressureSupported { get { return false; } }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public static class Debug
    {
        /// <summary>Host API: mutes Debug.Log output (warnings and errors still print).</summary>
        public static bool Quiet;
        static void Write(LogType type, string prefix, object message, string stack = "")
        {
            var s = message?.ToString() ?? "Null";
            if (type != LogType.Log || !Quiet) Console.WriteLine(prefix + s);
            try { Application.RaiseLog(s, stack, type); } catch { }
        }
        public static void Log(object message) { Write(LogType.Log, "[Log] ", message); }
        public static void LogWarning(object message) { Write(LogType.Warning, "[Warning] ", message); }
        public static void LogError(object message) { Write(LogType.Error, "[Error] ", message); }
        public static void LogException(Exception exception)
        {
            // The console line keeps the type, the message and at most four stack lines, leaving
            // out reflection and engine frames, while Unity prints the whole trace. The full trace
            // still goes to logMessageReceived.
            var top = string.Join("\n", (exception.StackTrace ?? "").Split('\n').Select(l => l.TrimEnd())
                .Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" System.RuntimeMethodHandle.") && !l.Contains(" UnityEngine.Engine.")).Take(4));
            Write(LogType.Exception, "[Exception] ", exception.GetType().Name + ": " + exception.Message + (top.Length > 0 ? "\n" + top : ""), exception.StackTrace ?? "");
        }
    }

    // ---------------- assets ----------------
    public class TextAsset : Object
    {
        string _text = "";
        public TextAsset() { }
        internal TextAsset(byte[] bytes)
        {
            _text = System.Text.Encoding.UTF8.GetString(bytes);
            if (_text.Length > 0 && _text[0] == '\uFEFF') _text = _text.Substring(1);
        }
        public string text { get { return _text; } }
        public override string ToString() { return _text; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    // A blank texture: it has a size but no pixels.
    public class Texture2D : Texture
    {
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Reads the size from a PNG or JPEG header; null when the data is no image.
        internal static Vector2Int? ImageSize(byte[] d)
        {
            if (d == null) return null;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
                return new Vector2Int((d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19], (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23]);
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    int marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3) return new Vector2Int((d[i + 7] << 8) | d[i + 8], (d[i + 5] << 8) | d[i + 6]);
                    i += 2 + len;
                }
                return new Vector2Int(0, 0);
            }
            return null;
        }
    }

    public class Sprite : Object
    {
        public Sprite() { }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The pivot and pixelsPerUnit are ignored, and the sprite keeps only the rect and the
            // texture's name, while Unity uses both to build the sprite's geometry.
            return new Sprite { rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    public class Material : Object
    {
        public Material() { }
    }


    public static class Resources
    {
        // The build copies src/Assets/Resources beside the program, as "Resources" (or under its source path).
        static string Root
        {
            get
            {
                var r = Path.Combine(AppContext.BaseDirectory, "Resources");
                var alt = Path.Combine(AppContext.BaseDirectory, "src", "Assets", "Resources");
                return !Directory.Exists(r) && Directory.Exists(alt) ? alt : r;
            }
        }
        static readonly string[] images = { ".png", ".jpg", ".jpeg", ".psd", ".tga" };

        static string FindFile(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var full = Path.Combine(Root, path.Replace('\\', '/'));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            // A path that names an existing file with its extension loads that file here, while
            // Unity needs the path without an extension and gives null for one that has it.
            if (File.Exists(full) && Path.GetExtension(full) != "") return full;
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
                            .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        static Object LoadFile(string file, Type type)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            var name = Path.GetFileNameWithoutExtension(file);
            bool image = images.Contains(ext);
            if (image)
            {
                var size = Texture2D.ImageSize(File.ReadAllBytes(file)) ?? new Vector2Int(0, 0);
                var tex = new Texture2D(size.x, size.y) { name = name };
                if (type == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, size.x, size.y), new Vector2(0.5f, 0.5f));
                if (type == typeof(Object) || type.IsAssignableFrom(typeof(Texture2D))) return tex;
                return null;
            }
            if (type == typeof(Object) || type == typeof(TextAsset)) return new TextAsset(File.ReadAllBytes(file)) { name = name };
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var f = FindFile(path);
            return f == null ? null : LoadFile(f, systemTypeInstance);
        }
    }

    // ---------------- JsonUtility ----------------
    public static class JsonUtility
    {
        // Unity's rules: public fields and [SerializeField] private fields, no properties.
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !list.Any(m => m.Name == f.Name))
                            list.Add(f);
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true; p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject(json, type, settings);
        }
    }

    // ---------------- WWW ----------------
    // Fetches with HttpClient in the background; done when finished (a coroutine can yield it).
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        byte[] _bytes = new byte[0];
        string _error;
        Texture2D _texture;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    var req = new HttpRequestMessage(HttpMethod.Get, url);
                    using (var resp = await http.SendAsync(req))
                    {
                        _bytes = await resp.Content.ReadAsByteArrayAsync();
                        if (!resp.IsSuccessStatusCode) _error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e) { _error = e.GetBaseException().Message; }
                finally { done = true; }
            });
        }

        public override bool keepWaiting { get { return !done; } }
        public string error { get { return done ? _error : null; } }
        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    var size = done ? Texture2D.ImageSize(_bytes) : null;
                    // Data that is not a PNG or JPEG gives a blank 8 by 8 texture here, while
                    // Unity gives a small question-mark image instead.
                    _texture = size == null ? new Texture2D(8, 8) : new Texture2D(size.Value.x, size.Value.y);
                }
                return _texture;
            }
        }
        /// <summary>
        /// Empty here, while Unity's Dispose aborts a request that is still running.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s ?? ""); }
    }
}
