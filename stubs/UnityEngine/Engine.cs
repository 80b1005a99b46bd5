// Stand-in for Unity's engine services (UnityEngine.Time, Debug, Application, Screen, Input,
// PlayerPrefs, WWW, ScriptableObject and the inspector attributes). Input, Screen and the
// PlayerPrefs file path are set by the host program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// deltaTime outside FixedUpdate is always fixedDeltaTime times timeScale, so every frame here
    /// lasts 0.02 s of game time (at timeScale 1), whereas Unity's deltaTime is the measured length
    /// of the last frame.
    /// </summary>
    public static class Time
    {
        internal static bool inFixedStep;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        /// <summary>The fixed step inside FixedUpdate, else one frame of scaled time.</summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : fixedDeltaTime * timeScale;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Out.WriteLine($"log: {message}");
        public static void LogError(object message) => Host.Out.WriteLine($"error: {message}");
        public static void LogException(Exception e) =>
            Host.Out.WriteLine($"exception: {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n').FirstOrDefault()?.Trim()}");
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public static class Screen
    {
        /// <summary>
        /// These stay at 1080 by 1920 unless the host program sets them, where Unity reports the
        /// real screen size.
        /// </summary>
        public static int width = 1080, height = 1920;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
    }

    public static class Input
    {
        /// <summary>
        /// Settable here by the host program; Unity's Input.touchCount is read-only and comes from
        /// the device.
        /// </summary>
        public static int touchCount { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; }
    }

    /// <summary>Kept in memory; Save writes a plain text file at path, read back at the first use.</summary>
    public static class PlayerPrefs
    {
        static string file = "PlayerPrefs.txt";
        static Dictionary<string, object> values;

        /// <summary>Stand-in setting: the file; setting it forgets what is in memory.</summary>
        public static string path { get => file; set { file = value; values = null; } }

        public static IReadOnlyDictionary<string, object> All => Values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file).Select(l => l.Split('\t', 3)).Where(p => p.Length == 3))
                        values[line[0]] = line[1] == "i" ? int.Parse(line[2]) : (object)line[2];
                return values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save() => File.WriteAllLines(file, Values.Select(p =>
            $"{p.Key}\t{(p.Value is int ? "i" : "s")}\t{p.Value}"));
    }

    /// <summary>A real HTTP GET; a coroutine that yields it resumes once the answer is in.</summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public WWW(string url) { task = Get(url); }

        async Task Get(string url)
        {
            try
            {
                using var response = await client.GetAsync(url);
                foreach (var h in response.Headers.Concat(response.Content.Headers)) responseHeaders[h.Key] = string.Join(", ", h.Value);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Blocks the calling frame until the request ends or times out, then reports done, while
        /// Unity's WWW keeps waiting only until its download finishes and never blocks.
        /// </summary>
        public override bool keepWaiting { get { task.Wait(); return false; } }
    }

    public class ScriptableObject : Object { }

    /// <summary>
    /// The bounds are dropped here, while Unity's RangeAttribute keeps them in its min and max
    /// fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
