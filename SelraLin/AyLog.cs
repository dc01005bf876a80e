/*
 * Wraps Unity's console logging: messages and warnings appear only while isDebugMode is set,
 * errors appear always, and a log call that throws is replaced by a fixed message.
 */
using System;
using UnityEngine;

namespace SelraLin {

    public class AyLog {

        public static bool isDebugMode = false;

        public static void Log(object message, UnityEngine.Object context = null) {
            if (isDebugMode) {
                try {
                    Debug.Log(message, context);
                } catch  {
                    Debug.Log("failed to log message");
                }
            }
        }

        public static void LogWarning(object message, UnityEngine.Object context = null) {
            if (isDebugMode) {
                try {
                    Debug.LogWarning(message, context);
                } catch  {
                    Debug.LogWarning("failed to log warning message");
                }
            }
        }

        /// <summary>
        /// Unlike the other two methods, errors ignore isDebugMode.
        /// </summary>
        public static void LogError(object message, UnityEngine.Object context = null) {
            try {
                Debug.LogError(message, context);

            } catch  {
                Debug.LogError("failed to log error message");
            }
        }
    }
}
