/*
 * Sends queued Request objects one at a time from a coroutine on a hidden Unity object and turns
 * each reply into a JSObject result. The static instance creates the queue and starts
 * ProcessRequests when the type's statics are initialized, so enqueue finds a queue. For each
 * request, the loop posts the parameters as form fields and waits for completion or the request's
 * timeout. handleResult then reports timeouts and errors through the registered delegates, merges
 * the result into DataStorage and calls the request's callback.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SelraLin {
    public sealed class Processor {
        public delegate void FinishedProcessing();
        public delegate void StartedProcessing();
        public delegate void UpdateTimestamps (JSObject data, JSObject orig_timestamps);
        public delegate void RequestError (string msg, bool fatal=false);

        private static Queue<Request> requestQueue;
        private static FinishedProcessing OnProcessFinished;
        private static StartedProcessing OnProcessStarted;
        private static UpdateTimestamps OnUpdateTimestamps;
        private static RequestError OnRequestError;

        static readonly Processor instance = new Processor();
        static MonoBehaviour behaviour = null;

        private static float duration = 0;
        private static Stopwatch sw = new Stopwatch();

        private static string currentAction = "";
        public static bool showResponse = false;

        private sealed class ProcessorBehaviour : MonoBehaviour {}

        private Processor() {
            //This lets us use coroutines and other unity things
            if (behaviour == null) {
                GameObject go = new GameObject("[processor]");
                behaviour = go.AddComponent<ProcessorBehaviour>();
                // DontDestroyOnLoad keeps the object, and with it the running coroutine, alive
                // across scene loads.
                GameObject.DontDestroyOnLoad(go);
            }
            requestQueue = new Queue<Request>();
            behaviour.StartCoroutine(ProcessRequests());

        }

        public static void enqueue(Request request) {
            requestQueue.Enqueue(request);
        }

        IEnumerator ProcessRequests() {
            while (true) {
                if (requestQueue == null) {
                    AyLog.LogError(" the request queue is null ? ");
                }
                // The loop waits one frame at a time while the queue is empty and never exits, so
                // one coroutine serves every request in order.
                while (requestQueue.Count < 1) {
                    yield return null;
                }
                sw.Reset();
                Request req = requestQueue.Dequeue();
                // currentAction is the URL's last path segment, such as analytics.json, and is
                // used only in log text.
                currentAction = req.requestUrl.Split('/') [req.requestUrl.Split('/').Length - 1];
                string debugString = "";
                WWWForm fields = new WWWForm();
                foreach (string key in req.parameters.Keys) {
                    // Null values are sent as the text "null"; a GET request ignores these fields
                    // and uses only the URL.
                    fields.AddField(key, req.parameters [key] ?? "null");
                    debugString += key + ": " + req.parameters [key] + "\n";
                }
                if (showResponse) {
                    AyLog.Log(req.requestUrl + "\n" + debugString);
                }

                AyLog.Log("[Processor] SEND request " + currentAction);
                duration=0;
                WWW www;
                if (req.type == "GET") {
                    www = new WWW(req.requestUrl);
                } else {
                    www = new WWW(req.requestUrl, fields);
                }
                if (req.showLoadingSpinner && OnProcessStarted != null) {
                    OnProcessStarted();
                }

                // handle timeouts
                while (!www.isDone && duration <req.requestTimeout && www.error == null) {
                    // Each frame's length in seconds is added, so the default 25-second timeout
                    // ends the wait after 25 seconds of frames however many there are; an error or
                    // completion also ends it.
                    duration += Time.deltaTime;
                    yield return null;
                }
                // Wait for the request to complete, unless it timed out.
                if (duration < req.requestTimeout) {
                    // An error during the wait loop also lands here, as long as the timeout wasn't
                    // reached.
                    yield return www;
                }

                handleResult(ref www, req);
                www.Dispose();
            }
        }

        private void handleResult(ref WWW www, Request req) {
            if (OnProcessFinished != null){
                OnProcessFinished();
            }
            sw.Log("Completed " + currentAction);
            sw.Reset();
            bool hasError = false;
            bool fatal = false;
            string text = "";
            JSObject result = new JSObject();
            // A timeout ends handling here: the store isn't touched and the request's callback
            // isn't called, and only URLs containing user_timestamps mark the error as fatal.
            if (duration >= req.requestTimeout) {
                hasError = true;
                AyLog.LogError("Connection Timeout! 1");

                if (req.requestUrl.IndexOf("user_timestamps") != -1) {
                    fatal = true;
                }
                if (OnRequestError != null) {
                    OnRequestError("NoInternetConnection", fatal);
                }
                return;
            }
            if (!string.IsNullOrEmpty(www.error)) {
                hasError = true;
                // The indexer creates the error table inside result, so this message is what the
                // error reporting below reads, and text stays empty.
                result["error"].Set("message", "Error: " + www.error);
               
                // Only this exact offline message ends handling early like a timeout; other
                // transport errors continue with the error result.
                if (www.error=="The Internet connection appears to be offline.") {
                    AyLog.LogError("Connection Timeout! 2");

                    if (req.requestUrl.IndexOf("user_timestamps") != -1) {
                        fatal = true;
                    }
                    if (OnRequestError != null) {
                        OnRequestError("NoInternetConnection", fatal);
                    }
                    return;
                }
            } else {
                text = www.text;
                if (showResponse) {
                    AyLog.Log(text);
                }
                sw.Reset();
                // A reply with an error key is still merged into the store and passed to the
                // callback, flagged as an error.
                result = JSObject.FromJSON(text);
                sw.Log("Response JSON Parse");
                if (result.Has("error")) {
                    hasError = true;

                }
            }

            // END OF REQUEST -- HERE IS WHERE THE DATA STORAGE ACTIONS HAPPEN BELOW
            // update the user offline data
            if (DataStorage.db != null) {
                // Timestamps are copied as ints before parseData overwrites them, so
                // OnUpdateTimestamps can compare old and new values.
                JSObject origTimestamps =new JSObject();
                if (DataStorage.db.Has("timestamps")) {
                    foreach (string key in DataStorage.db["timestamps"].GetKeys()) {
                        origTimestamps.Set(key, DataStorage.db["timestamps"].Get<int>(key));
                    }
                }
                // Results without timestamps, such as the transport-error result built above,
                // leave the store unchanged.
                DataStorage.parseData(result);
                
                if (OnUpdateTimestamps != null) {
                    OnUpdateTimestamps(result, origTimestamps);
                }
            }

            //Do we have an error?
            if (hasError) {
                if (OnRequestError != null) {
                    OnRequestError(result["error"].Get<string>("message"));
                }
                // A warning, not an error: the app reports every error log as a crash and quits,
                // and an error the server answers (a refused purchase, an old version) is no crash.
                AyLog.LogWarning("[Processor] " + result["error"].Get<string>("message"));
            }

            // fire callback function
            AyLog.Log("[Processor] Finished: " + currentAction);
            if (req.callback != null) {
                // The callback receives the raw text, which is empty for transport errors, and the
                // parsed result, for errors as well as successes.
                req.callback(text, result);
            }
        }

    }

}
