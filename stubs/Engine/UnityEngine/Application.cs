// Stand-in for Unity's UnityEngine.Application, Screen, SystemInfo and Debug, with values from this machine.
using System;
using System.Globalization;

namespace UnityEngine
{
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer,
        IPhonePlayer,
        Android
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public enum SystemLanguage
    {
        English,
        French,
        German,
        Italian,
        Spanish,
        Unknown
    }

    public static class Application
    {
        private static LogCallback logCallback;

        public static string loadedLevelName { get; internal set; }

        public static int targetFrameRate { get; set; } = -1;

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows())
                    return RuntimePlatform.WindowsPlayer;
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>From the current UI culture (LANG on Linux).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    case "es": return SystemLanguage.Spanish;
                    case "iv": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>Loads the level at the end of the frame: the scene's objects end and the start builds it again.</summary>
        public static void LoadLevel(string name)
        {
            Engine.QueueLevel(name);
        }

        /// <summary>No browser here: the address is written to the console.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("[OpenURL] " + url);
        }

        /// <summary>Calls OnApplicationQuit on the behaviours, writes PlayerPrefs and tells the start to stop.</summary>
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit", new object[0]);
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback = handler;
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            if (logCallback != null)
                logCallback(condition, stackTrace, type);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 800 and can be set here, unlike Unity, where width and
        /// height are read-only and report the real window.
        /// </summary>
        public static int width { get; set; } = 1280;

        public static int height { get; set; } = 800;

        public static float dpi { get; set; } = 160f;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return Environment.MachineName; } }

        public static DeviceType deviceType { get { return DeviceType.Desktop; } }

        /// <summary>The setting DEVICE_ID when set, else a stable hash of the machine and user name.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("DEVICE_ID");
                if (!string.IsNullOrEmpty(id))
                    return id;
                byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static int processorCount { get { return Environment.ProcessorCount; } }

        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }

        /// <summary>In megabytes.</summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // A null message prints as an empty string here (Convert.ToString gives ""), where
            // Unity prints "Null".
            Emit(Convert.ToString(message), null, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Emit(Convert.ToString(message), null, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Emit(Convert.ToString(message), null, LogType.Error);
        }

        /// <summary>Prints (errors and exceptions to stderr) and hands the message to Application's log callback.</summary>
        internal static void Emit(string message, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception)
                Console.Error.WriteLine("[" + type + "] " + message);
            else
                Console.WriteLine("[" + type + "] " + message);
            // Debug.Log, LogWarning and LogError give the callback an empty stack trace here,
            // where Unity passes the calling stack.
            Application.Log(message, stackTrace ?? "", type);
        }
    }
}
