// Stand-in for the Unity engine's Application settings, log callback and SystemInfo: Debug messages
// are handed to the registered callback; the network is reachable when the GAME_BACKEND setting
// (see WWW.cs) is set.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine {
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static partial class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        static LogCallback logCallback;
        /// <summary>Nothing waits for frames here; the value is only kept.</summary>
        public static int targetFrameRate = -1;

        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
        internal static void Logged(string condition, string stackTrace, LogType type) {
            if (logCallback != null) logCallback(condition, stackTrace ?? Environment.StackTrace, type);
        }

        public static NetworkReachability internetReachability {
            get {
                return string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_BACKEND"))
                    ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }
    }

    /// <summary>The machine the host runs on.</summary>
    public static class SystemInfo {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static string deviceModel { get { return "PC"; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }
}
