// Stand-in for Unity's runtime services that src/ calls: Time, Application, Debug, PlayerPrefs (kept in a file under
// Application.persistentDataPath, which the GAME_DATA_PATH environment variable sets), Resources (what the host or a
// test registered at a path, else text assets read from src/Assets/Resources/, else a blank placeholder), SceneManager,
// Input, Screen and the attributes.
// Unity is the host engine and is not rebuilt; written from the callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
        internal static void Reset()
        {
            time = deltaTime = unscaledTime = 0f;
            fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0;
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "roomgame");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// Always LinuxPlayer in this stub, whatever machine it runs on; Unity reports the platform
        /// that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isMobilePlatform { get { return false; } }
        /// <summary>
        /// Always English here; Unity reports the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static int targetFrameRate = -1;
        /// <summary>
        /// Only logs the address; Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Sends OnApplicationQuit to the behaviours in the scene, but the process keeps running,
        /// unlike Unity's Quit, which closes the player.
        /// </summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Engine.SceneObjects().ToArray().SelectMany(g => g.m_components.ToArray()).OfType<MonoBehaviour>())
                Engine.Call(b, "OnApplicationQuit");
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always false here; Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;
        static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values != null && s_file == File) return s_values;
                s_file = File;
                s_values = new Dictionary<string, string>();
                if (System.IO.File.Exists(s_file))
                    foreach (string line in System.IO.File.ReadAllLines(s_file))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) s_values[line.Substring(0, i)] = line.Substring(i + 1);
                    }
                return s_values;
            }
        }
        static string s_file;

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int r) ? r : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float r) ? r : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        /// <summary>
        /// Writes the whole file on every set, whereas Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void Save()
        {
            System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "\t" + p.Value.Replace("\n", " ")));
        }
    }

    public class TextAsset : Object
    {
        readonly string m_text;
        public TextAsset(string text) { m_text = text; }
        public string text { get { return m_text; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object[]> s_registered = new Dictionary<string, Object[]>();

        /// <summary>The host or a test gives what a path holds, as the project's assets would: the prefab (or other
        /// asset) Load hands out, or a folder's objects for LoadAll.</summary>
        public static void Register(string path, params Object[] assets) { s_registered[path.TrimEnd('/')] = assets; }
        internal static void Reset() { s_registered.Clear(); }

        /// <summary>Where text assets are read from: src/Assets/Resources/, found upwards from the working folder or the binaries.</summary>
        public static string root
        {
            get
            {
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string p = Path.Combine(d.FullName, "src", "Assets", "Resources");
                        if (Directory.Exists(p)) return p;
                    }
                return Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets", "Resources");
            }
        }

        static string TextFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(root, path));
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(path) + ".*")
                .FirstOrDefault(f => new[] { ".txt", ".xml", ".json", ".bytes", ".csv" }.Contains(Path.GetExtension(f)));
        }

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            // A registered path gives its first asset whatever type was asked for; Unity only
            // returns an asset of the requested type.
            if (s_registered.TryGetValue(path.TrimEnd('/'), out Object[] assets)) return assets[0];
            string file = TextFile(path);
            if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            // With nothing found, this stub makes a blank object named after the last part of the
            // path, where Unity returns null.
            return Placeholder(systemTypeInstance, path);
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (s_registered.TryGetValue(path.TrimEnd('/'), out Object[] assets)) return assets.Cast<T>().ToArray();
            // With nothing registered, this stub gives one placeholder, where Unity gives an empty
            // array.
            return new[] { (T)Placeholder(typeof(T), path) };
        }
        public static void UnloadAsset(Object assetToUnload) { }
        public static void UnloadUnusedAssets() { }

        static Object Placeholder(Type type, string path)
        {
            string name = Path.GetFileName(path.TrimEnd('/'));
            if (type == typeof(GameObject) || type == typeof(Object)) return new GameObject(name, false);
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable sizes in this stub; Unity's Screen.width and height are read-only and
        /// report the real window.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }
        public static int systemMemorySize { get { return 8192; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class JsonUtility
    {
        static readonly System.Text.Json.JsonSerializerOptions s_options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) { return System.Text.Json.JsonSerializer.Serialize(obj, obj.GetType(), s_options); }
        public static T FromJson<T>(string json) { return System.Text.Json.JsonSerializer.Deserialize<T>(json, s_options); }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type, Type type2) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.LoadScene(sceneName, mode == LoadSceneMode.Additive); }
    }
}
