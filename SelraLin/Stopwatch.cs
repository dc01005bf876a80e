using System;

namespace SelraLin {
    /// <summary>
    /// Timing logger: Log writes the time since the last Start or Reset with a message through
    /// AyLog.
    /// </summary>
    public class Stopwatch {
        private DateTime _start = DateTime.UtcNow;
        private bool _running = true;

        public void Start() {
            _start = DateTime.UtcNow;
            _running = true;
        }

        public void Reset() {
            _start = DateTime.UtcNow;
        }

        public void Log(string message) {
            if (_running) {
                AyLog.Log("[Stopwatch] " + message + ": " + (DateTime.UtcNow - _start).TotalMilliseconds.ToString("F1") + " ms");
            }
        }

        public void Stop(string message) {
            Log(message);
            _running = false;
        }
    }
}
