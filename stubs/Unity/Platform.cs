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
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
        Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }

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
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.example.game"; } }
        public static event Action<string, string, LogType> logMessageReceived;
        internal static void RaiseLog(string msg, string stack, LogType type) { logMessageReceived?.Invoke(msg, stack, type); }
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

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
        static void Put(string key, JToken v) { Data[key] = v; Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented)); }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void SetInt(string key, int value) { Put(key, new JValue(value)); }
        public static void SetFloat(string key, float value) { Put(key, new JValue((double)value)); }
        public static void SetString(string key, string value) { Put(key, new JValue(value ?? "")); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? v.Value<int>() : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Data.TryGetValue(key, out var v) && (v.Type == JTokenType.Float || v.Type == JTokenType.Integer) ? v.Value<float>() : defaultValue; }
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
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }


    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum TouchType { Direct, Indirect, Stylus }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
        public TouchType type { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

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
            var c = new Vector2(Screen.width / 2f, Screen.height / 2f);
            return new Touch { fingerId = 0, phase = touchPhase.Value, position = c, rawPosition = c, tapCount = 1, pressure = 1f, maximumPossiblePressure = 1f, deltaTime = Time.deltaTime };
        }
        public static Touch[] touches { get { return touchPhase.HasValue ? new[] { GetTouch(0) } : new Touch[0]; } }
        public static bool touchPressureSupported { get { return false; } }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKeyDown(string name) { return keysDown.Any(k => k.ToString().Equals(name, StringComparison.OrdinalIgnoreCase)); }
        public static bool GetKey(string name) { return GetKeyDown(name); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && touchPhase == TouchPhase.Began; }
        public static bool GetMouseButton(int button) { return button == 0 && (touchPhase == TouchPhase.Began || touchPhase == TouchPhase.Moved || touchPhase == TouchPhase.Stationary); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && touchPhase == TouchPhase.Ended; }
        public static bool GetButtonDown(string name) { return false; }
        public static bool GetButton(string name) { return false; }
        public static bool GetButtonUp(string name) { return false; }
        public static float GetAxis(string name) { return 0f; }
        public static float GetAxisRaw(string name) { return 0f; }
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
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, "[Warning] ", message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, "[Error] ", message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception)
        {
            var top = string.Join("\n", (exception.StackTrace ?? "").Split('\n').Select(l => l.TrimEnd())
                .Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" System.RuntimeMethodHandle.") && !l.Contains(" UnityEngine.Engine.")).Take(4));
            Write(LogType.Exception, "[Exception] ", exception.GetType().Name + ": " + exception.Message + (top.Length > 0 ? "\n" + top : ""), exception.StackTrace ?? "");
        }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "[Assert] ", "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, "[Assert] ", message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void Break() { }
    }

    // ---------------- assets ----------------
    public class TextAsset : Object
    {
        byte[] _bytes = new byte[0];
        string _text = "";
        public TextAsset() { }
        public TextAsset(string text) { _text = text ?? ""; _bytes = System.Text.Encoding.UTF8.GetBytes(_text); }
        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
            _text = System.Text.Encoding.UTF8.GetString(bytes);
            if (_text.Length > 0 && _text[0] == '\uFEFF') _text = _text.Substring(1);
        }
        public string text { get { return _text; } }
        public byte[] bytes { get { return _bytes; } }
        public override string ToString() { return _text; }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14, ETC_RGB4 = 34 }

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
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            var size = ImageSize(data);
            if (size == null) return false;
            width = size.Value.x; height = size.Value.y;
            return true;
        }
        public void Resize(int w, int h) { width = w; height = h; }
        public void SetPixel(int x, int y, Color c) { }
        public void SetPixels(Color[] colors) { }
        public Color GetPixel(int x, int y) { return Color.clear; }
        public Color[] GetPixels() { return new Color[width * height]; }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public byte[] EncodeToPNG() { return new byte[0]; }
        public byte[] EncodeToJPG() { return new byte[0]; }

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

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
        public Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit); }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return Animator.StringToHash(name); }
    }

    public class Material : Object
    {
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { if (source != null) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; } }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public void SetColor(string name, Color c) { if (name == "_Color") color = c; }
        public Color GetColor(string name) { return color; }
        public void SetFloat(string name, float v) { }
        public float GetFloat(string name) { return 0f; }
        public void SetTexture(string name, Texture t) { if (name == "_MainTex") mainTexture = t; }
        public Texture GetTexture(string name) { return mainTexture; }
        public bool HasProperty(string name) { return false; }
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
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type) { var r = new ResourceRequest { asset = Load(path, type) }; r.Complete(); return r; }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Root, path ?? "");
            if (!Directory.Exists(dir)) { var f = FindFile(path); return f == null ? new Object[0] : new[] { LoadFile(f, type) }.Where(o => o != null).ToArray(); }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
                            .Select(f => LoadFile(f, type)).Where(o => o != null).ToArray();
        }
        public static void UnloadAsset(Object asset) { }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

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
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }

    // ---------------- WWW ----------------
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddField(fieldName, Convert.ToBase64String(contents ?? new byte[0])); }
        public byte[] data { get { return System.Text.Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); } }
    }

    // Fetches with HttpClient in the background; done when finished (a coroutine can yield it).
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        byte[] _bytes = new byte[0];
        string _error;
        Texture2D _texture;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                    string contentType = null;
                    if (headers != null)
                        foreach (var h in headers)
                        {
                            if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                            else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    if (postData != null)
                    {
                        req.Content = new ByteArrayContent(postData);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
                    }
                    using (var resp = await http.SendAsync(req))
                    {
                        _bytes = await resp.Content.ReadAsByteArrayAsync();
                        var rh = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "STATUS", "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase } };
                        foreach (var h in resp.Headers.Concat(resp.Content.Headers)) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        responseHeaders = rh;
                        if (!resp.IsSuccessStatusCode) _error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e) { _error = e.GetBaseException().Message; }
                finally { done = true; }
            });
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public override bool keepWaiting { get { return !done; } }
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? _error : null; } }
        public byte[] bytes { get { return done ? _bytes : new byte[0]; } }
        public string text { get { return done ? System.Text.Encoding.UTF8.GetString(_bytes) : ""; } }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    var size = done ? Texture2D.ImageSize(_bytes) : null;
                    _texture = size == null ? new Texture2D(8, 8) : new Texture2D(size.Value.x, size.Value.y);
                }
                return _texture;
            }
        }
        public void LoadImageIntoTexture(Texture2D tex) { if (tex != null) tex.LoadImage(bytes); }
        public void Dispose() { }

        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s ?? ""); }
        public static string UnEscapeURL(string s) { return System.Net.WebUtility.UrlDecode(s ?? ""); }
    }
}
