// Stand-in for the Facebook SDK for Unity (Facebook.Unity): Init calls back at once, initialized;
// each logged app event is printed with its parameters. Nothing is sent anywhere.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class AppEventName
    {
        public const string ActivatedApp = "fb_mobile_activate_app";
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        internal static void Reset() => IsInitialized = false;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            Host.Out.WriteLine($"fb: {logEvent}{(valueToSum is float v ? $" {v}" : "")}" +
                string.Concat((parameters ?? new Dictionary<string, object>()).Select(p => $" {p.Key}={p.Value}")));
    }
}
