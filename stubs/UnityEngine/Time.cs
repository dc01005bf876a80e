// Stand-in for the Unity engine's Time, Application and Debug: the host's fixed frame step, scaled
// time, the data folder the host is given, log output to the console.
using System;
using System.IO;

namespace UnityEngine {
    public static class Time {
        /// <summary>The host's fixed frame step in unscaled seconds.</summary>
        public static float frameStep = 1f / 30f;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        internal static float levelLoadTime;
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

        internal static void Advance() {
            deltaTime = frameStep * timeScale;
            time += deltaTime;
            realtimeSinceStartup += frameStep;
            fixedDeltaTime = deltaTime;
            frameCount++;
        }
        internal static void Reset() {
            deltaTime = 0; time = 0; levelLoadTime = 0; timeScale = 1f; frameCount = 0;
        }
    }

    public static partial class Application {
        static string dataPath;
        /// <summary>The folder the host is given (--data); default under the temp dir.</summary>
        public static string persistentDataPath {
            get {
                if (dataPath == null) dataPath = Path.Combine(Path.GetTempPath(), "lightcycle-data");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }
        public static int loadedLevel { get; internal set; }
        public static bool isLoadingLevel { get { return Engine.LevelPending; } }
        public static void LoadLevel(int level) { Engine.RequestLevel(level); }
        /// <summary>Set when the game asked to quit; the host ends its run.</summary>
        public static bool quitRequested;
        public static void Quit() {
            quitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
        }
    }

    public static class Debug {
        public static void Log(object message) { Log(message, null); }
        public static void Log(object message, Object context) { Console.WriteLine(message); Application.Logged("" + message, null, LogType.Log); }
        public static void LogWarning(object message) { LogWarning(message, null); }
        public static void LogWarning(object message, Object context) { Console.WriteLine("Warning: " + message); Application.Logged("" + message, null, LogType.Warning); }
        public static void LogError(object message) { LogError(message, null); }
        public static void LogError(object message, Object context) { Console.WriteLine("Error: " + message); Application.Logged("" + message, null, LogType.Error); }
        public static void LogException(Exception e) {
            Console.WriteLine("Exception: " + e);
            Application.Logged(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
