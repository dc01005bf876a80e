/*
 * Queues analytics events as one JSON line each in a file in AyIO's folder, and later sends them
 * all in a single "analytics" request. QueueRequest wraps an event with CreateAnalyticsPayload and
 * appends it to the file. SendQueuedRequests reads every line back, reshapes each into a
 * [baseData, metadata] pair, hands one request to JSONClient and deletes the file.
 * _numOfQueuedEvents tracks the line count, and _initialized guards a one-time count of the file
 * that QueuedRequestCount and QueueRequest trigger on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace SelraLin {
    public static class Analytics {

        public static string appName = "collector";
        /// <summary>
        /// Checked only when the file is first counted: with the default, 1001 stored lines delete
        /// the whole file, while 1000 are kept.
        /// </summary>
        public static int maximumNumberOfRequestsInStorageAtInitialization = 1000;
        static string _storageFileName = "AnalyticsQueue.dat";
        static int _numOfQueuedEvents;
        static bool _initialized;

        #region Public Methods

        public static void Initialize(bool send) {
            // Sending also resets the count and marks the class initialized, so the counting path
            // is skipped afterwards.
            if (send) {
                SendQueuedRequests();
            } else {
                InitializeWithNoSend();
            }
        }

        static void InitializeWithNoSend() {
            if (_initialized) {
                return;
            }
            _numOfQueuedEvents = 0;
            
            Action<string> countLinesInFile = delegate(string line) {
                _numOfQueuedEvents++;
            };

            AyIO.ProcessEachLineFromFile(countLinesInFile, _storageFileName);

            if (_numOfQueuedEvents > maximumNumberOfRequestsInStorageAtInitialization) {
                System.IO.File.Delete(AyIO.FullPath(_storageFileName));
                _numOfQueuedEvents = 0;
            }

            _initialized = true;
        }

        public static int QueuedRequestCount() {
            if (!_initialized) {
                InitializeWithNoSend();
            }
            return _numOfQueuedEvents;
        }

        public static void QueueRequest(string action, JSObject data) {
            if (!_initialized) {
                InitializeWithNoSend(); //not initialized, must determine how many events are in storages 
            } 
            JSObject analyticsPayload = CreateAnalyticsPayload(action, data);
            AyIO.AppendLineToFile(analyticsPayload.ToJSON(), _storageFileName);
            _numOfQueuedEvents ++;
        }

        public static void SendQueuedRequests() {
            List<JSObject> requestQueue = new List<JSObject>();

            Action<string> parseEachLineFromFile = delegate(string json) {
                requestQueue.Add(JSObject.FromJSON(json));
            };

            //ANALYTICS requires a packet of array [base_object, metadata]
            AyIO.ProcessEachLineFromFile(parseEachLineFromFile, _storageFileName);

            if (requestQueue.Count > 0) {
                
                List<string> reqJSONList = new List<string>();

                // Each line becomes the text [baseData,metadata], built by joining strings rather
                // than by serializing an object.
                requestQueue.ForEach(p =>  
                    reqJSONList.Add("[" + p.Get<JSObject>("baseData").ToJSON() + "," + 
                        p.Get<JSObject>("metadata").ToJSON() + "]")
                );

                Request request = new Request("analytics");

                
                // One event is sent as its bare pair and several as an array of pairs, so two
                // events give [[b1,m1],[b2,m2]].
                if (reqJSONList.Count == 1) {
                    request.Add("payload", reqJSONList[0]);
                } else {
                    request.Add("payload", "[" + String.Join(",", reqJSONList.ToArray()) + "]");
                }
                JSONClient.SendRequest(request);
                requestQueue.Clear();
                // The file is removed as soon as the request is handed to the queue; nothing here
                // waits for the reply.
                System.IO.File.Delete(AyIO.filePrefix + _storageFileName);
            }

            // This is also reached with an empty or missing file, in which case no request is
            // sent.
            _numOfQueuedEvents = 0;
            _initialized = true;
        }
        #endregion

        #region Private Methods

        static JSObject CreateAnalyticsPayload(string action, JSObject data) {
            JSObject payload = new JSObject();
            payload.Set("api_version", "1.0"); //could change
            payload.Set("app_name", appName);
            payload.Set("context", Request.context);
            payload.Set("action", action);
            if (data.Has("object_type")) {
                payload.Set("object_type", data.Get<string>("object_type"));
            }
            if (data.Has("object_name")) {
                payload.Set("object_name", data.Get<string>("object_name"));
            }
            // A missing "time" reads as DateTime's default value, and the "u" format writes
            // yyyy-MM-dd HH:mm:ssZ without converting the value to UTC.
            payload.Set("time", data.Get<DateTime>("time").ToString("u"));
            
            int currentLevel = 0;
            if (DataStorage.db != null) {
                // The indexers create empty "currencies" and "Level" tables in db when they are
                // absent, so this read can add keys to the store; a missing balance gives 0.
                currentLevel = DataStorage.db["currencies"]["Level"].Get<int>("balance");
            }
                
            payload.Set("level", currentLevel.ToString());

            JSObject datapacket = new JSObject();
            datapacket.Set("baseData", payload);
            // Metadata is stored as the raw value read from data, or an empty object if absent, so
            // SendQueuedRequests can always read both parts.
            datapacket.Set("metadata", data.Has("metadata") ? data.Get("metadata") : new JSObject());
            return datapacket;
        }

        #endregion
    }

}
