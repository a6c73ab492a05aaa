// Stand-in for the Unity engine: Application, Screen and the device it runs on.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, French = 14, German = 15, Spanish = 34, Unknown = 42 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) Host.errors.Add(condition);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static int targetFrameRate { get; set; } = -1;
        public static string identifier { get; set; } = "com.studio.game";
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Studio";
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool runInBackground { get; set; }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>A folder under the working folder, so what is saved there outlives a run.</summary>
        public static string persistentDataPath
        {
            get { string p = Path.Combine(Directory.GetCurrentDirectory(), "persistent"); Directory.CreateDirectory(p); return p; }
        }

        public static string dataPath { get { return Directory.GetCurrentDirectory(); } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        /// <summary>
        /// Only sets a flag for the host, unlike Unity, which closes the built player.
        /// </summary>
        public static void Quit() { Host.quitRequested = true; }
        /// <summary>
        /// Only logs the address, unlike Unity, which opens it in the device's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
        /// <summary>
        /// Always the whole screen, unlike Unity, which leaves out notches and system bars on
        /// devices that have them.
        /// </summary>
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
}
