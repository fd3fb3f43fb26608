// Stand-in for Unity's device/OS side: Input, PlayerPrefs, Resources, Debug, Application, Android bridge, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace UnityEngine;

public enum KeyCode { Escape = 27 }
public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

public static class Input
{
    static bool down, held, up;
    static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
    public static Vector3 mousePosition { get; private set; }
    public static void SetMouse(Vector3 screenPos, bool down, bool held, bool up)
    {
        mousePosition = screenPos; Input.down = down; Input.held = held; Input.up = up;
    }
    public static void PressKey(KeyCode key) => keys.Add(key);
    /// <summary>
    /// Only button 0 can report a press here; Unity also reports buttons 1 and 2.
    /// </summary>
    public static bool GetMouseButtonDown(int button) => button == 0 && down;
    public static bool GetMouseButton(int button) => button == 0 && held;
    public static bool GetMouseButtonUp(int button) => button == 0 && up;
    public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    internal static void EndFrame() { down = up = false; keys.Clear(); }
}

public static class PlayerPrefs
{
    static Dictionary<string, object> data;
    static string folder;
    public static string DataFolder
    {
        get => folder ??= Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bubble-game");
        set { folder = value; data = null; }
    }
    static string FilePath => Path.Combine(DataFolder, "playerprefs.json");
    public static void Reload() => data = null;
    static Dictionary<string, object> D
    {
        get
        {
            if (data != null) return data;
            data = new Dictionary<string, object>();
            if (File.Exists(FilePath))
                foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                    data[p.Name] = p.Value.Type == JTokenType.Integer ? (int)p.Value : (object)(string)p.Value;
            return data;
        }
    }
    public static void SetInt(string key, int value) => D[key] = value;
    public static void SetString(string key, string value) => D[key] = value;
    public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static bool HasKey(string key) => D.ContainsKey(key);
    public static void DeleteKey(string key) => D.Remove(key);
    public static void Save()
    {
        Directory.CreateDirectory(DataFolder);
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(D, Formatting.Indented));
    }
}

public static class Resources
{
    public static string Root { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");
    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    // Every object of the loaded scenes, active or not.
    public static T[] FindObjectsOfTypeAll<T>() where T : Object => EngineLoop.objects.SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
    public static Object Load(string path, Type type)
    {
        var full = Path.Combine(Root, path);
        var name = Path.GetFileName(path);
        if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(full + ".txt"))
            return new TextAsset(File.ReadAllBytes(full + ".txt")) { name = name };
        var dir = Path.GetDirectoryName(full);
        if (!Directory.Exists(dir) || !Directory.EnumerateFiles(dir, name + ".*").Any() && !File.Exists(full)) return null;
        if (typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
        // Any other asset that is found comes back as a new, empty instance of the requested type,
        // not with the file's content as in Unity; components and abstract types give null.
        var o = (Object)Activator.CreateInstance(type);
        o.name = name;
        return o;
    }
}

public static class Debug
{
    /// <summary>
    /// Fixed to false; Unity reports true in the Editor and in development builds.
    /// </summary>
    public static bool isDebugBuild => false;
    public static bool Muted { get; set; }
    public static void Log(object message) { if (!Muted) Console.WriteLine(message); }
    public static void LogWarning(object message) { if (!Muted) Console.WriteLine("Warning: " + message); }
    public static void LogError(object message) { if (!Muted) Console.Error.WriteLine("Error: " + message); }
}

public static class Application
{
    public static bool isEditor => false;
    public static RuntimePlatform platform { get; } = RuntimePlatform.Android;
    public static NetworkReachability internetReachability { get; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    public static int loadedLevel { get; internal set; } = -1;
    public static string loadedLevelName { get; internal set; } = "";
    public static readonly List<string> OpenedUrls = new List<string>();
    public static bool QuitRequested { get; internal set; }
    static string Dir(string p) { Directory.CreateDirectory(p); return p; }
    public static string temporaryCachePath => Dir(Path.Combine(PlayerPrefs.DataFolder, "cache"));
    public static string dataPath => Dir(Path.Combine(PlayerPrefs.DataFolder, "data"));
    /// <summary>
    /// Only records the URL; Unity opens it in the system browser.
    /// </summary>
    public static void OpenURL(string url) => OpenedUrls.Add(url);
    public static void LoadLevel(string name) => EngineLoop.RequestScene(name);
    public static AsyncOperation LoadLevelAsync(string name) => EngineLoop.RequestScene(name);
    /// <summary>
    /// Only sets a flag and saves the prefs; Unity closes the player.
    /// </summary>
    public static void Quit() { QuitRequested = true; PlayerPrefs.Save(); }
}

public class AndroidJavaObject : IDisposable
{
    public static readonly List<string[]> Calls = new List<string[]>();
    readonly string className;
    /// <summary>
    /// Records each construction and call as class, method and arguments instead of reaching Java
    /// as Unity does; GetStatic gives a new recording object for object fields and default for any
    /// other type.
    /// </summary>
    public AndroidJavaObject(string className, params object[] args) { this.className = className; Record("<init>", args); }
    void Record(string method, object[] args) =>
        Calls.Add(new[] { className, method }.Concat((args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.className : a?.ToString() ?? "null")).ToArray());
    T Result<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + name) : default;
    public void Call(string method, params object[] args) => Record(method, args);
    public void CallStatic(string method, params object[] args) => Record(method, args);
    public T GetStatic<T>(string field) { Record("get:" + field, null); return Result<T>(field); }
    public void Dispose() { }
}

public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

public static class Handheld
{
    public static int VibrateCount;
    public static void Vibrate() => VibrateCount++;
}

public static class SystemInfo
{
    public static int systemMemorySize { get; } = 2048;
    public static string deviceUniqueIdentifier { get; } = "stand-in-device-0001";
}

public static class QualitySettings
{
    static int level = 2;
    public static int GetQualityLevel() => level;
    public static void SetQualityLevel(int index) => level = index;
}

public class WWW : CustomYieldInstruction, IDisposable
{
    static readonly HttpClient client = new HttpClient();
    volatile bool done;
    public string url { get; }
    public byte[] bytes { get; private set; } = new byte[0];
    public string error { get; private set; }
    public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    public bool isDone => done;
    public string text => Encoding.UTF8.GetString(bytes);
    /// <summary>
    /// Gives an empty texture named after the URL; Unity decodes the downloaded bytes.
    /// </summary>
    public Texture2D texture => new Texture2D { name = url };
    public override bool keepWaiting => !done;
    public WWW(string url, byte[] postData, Dictionary<string, string> headers)
    {
        this.url = url;
        Task.Run(async () =>
        {
            try
            {
                var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                foreach (var h in headers ?? new Dictionary<string, string>())
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var resp = await client.SendAsync(req);
                bytes = await resp.Content.ReadAsByteArrayAsync();
                responseHeaders["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                foreach (var h in resp.Headers.Concat(resp.Content.Headers)) responseHeaders[h.Key] = string.Join(", ", h.Value);
                if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
            finally { done = true; }
        });
    }
    public void Dispose() { }
}
