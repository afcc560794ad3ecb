// Stand-in for Unity's runtime services: Time, Screen, Application, Debug, PlayerPrefs (a plain
// text file), Resources (prefabs the host registers) and the script attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)timeAsDouble;
        public static double timeAsDouble { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            timeScale = 1;
            deltaTime = unscaledDeltaTime = 0;
            timeAsDouble = 0;
        }

        internal static void Advance(float realSeconds)
        {
            frameCount++;
            unscaledDeltaTime = realSeconds;
            deltaTime = realSeconds * timeScale;
            timeAsDouble += deltaTime;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, while Unity reports the real screen or window.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum SystemLanguage { Belarusian, English, Russian, Ukrainian, Unknown }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ru": return SystemLanguage.Russian;
                    case "uk": return SystemLanguage.Ukrainian;
                    case "be": return SystemLanguage.Belarusian;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>
        /// Only prints the address, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
    }

    public static class Debug
    {
        /// <summary>Every error and exception logged so far, for a host or test to read.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static void LogError(object message)
        {
            Errors.Add(message.ToString());
            Console.Error.WriteLine("error: " + message);
        }

        public static void LogException(Exception exception) => LogError(exception);
    }

    /// <summary>Kept in the file named by PLAYER_PREFS (default playerprefs.txt), read at start and
    /// written by Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static PlayerPrefs() => Load();

        static string Path => Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "playerprefs.txt";

        internal static void Load() => values = !File.Exists(Path) ? new Dictionary<string, string>() :
            File.ReadAllLines(Path).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);

        /// <summary>
        /// Only this call writes the file, whereas Unity also saves the prefs when the application
        /// quits.
        /// </summary>
        public static void Save() => File.WriteAllLines(Path, values.Select(p => p.Key + "\t" + p.Value));

        public static void SetInt(string key, int value) => values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        public static int GetInt(string key) => values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : 0;
        public static float GetFloat(string key) => GetFloat(key, 0);

        public static float GetFloat(string key, float defaultValue) =>
            values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>The host's part: makes the object a prefab loadable under path.</summary>
        internal static void Reset() => prefabs.Clear();

        public static void Register(string path, GameObject prefab) => prefabs[path] = Engine.MakePrefab(prefab);

        public static T Load<T>(string path) where T : Object =>
            !prefabs.TryGetValue(path, out var go) ? null : go as T ?? go.GetComponent<T>();
    }

    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
        public RuntimeInitializeLoadType loadType { get; }
    }

    public class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
