using System;
using UnityEngine;

namespace SelraLin {
    // class for constructing requests
    public static class JSONClient {
        public static string signedRequest = null; //default to null

        // client version
        // @string version version of belvavia client
        public static string version = "0.1.0";

        /// <summary>
        /// Adds the stored timestamps as "timestamps[key]" fields, plus version, the signed request
        /// when set, and an id.
        /// </summary>
        private static JSObject setDefaultParams() {
            DateTime date = DateTime.UtcNow;
            // Date parts are not zero-padded, so ids can collide; the suffix is two digits taken
            // from a random value.
            string requestId = date.Year.ToString() + date.Month.ToString() + date.Day.ToString() + date.Hour.ToString() +
                                     date.Minute.ToString() + date.Second.ToString() + "c"  +
                    UnityEngine.Random.value.ToString("F2").Substring(2,2);
            
            JSObject dict = new JSObject();
            if (DataStorage.db != null && DataStorage.db.Has("timestamps")) {
                foreach (string key in DataStorage.db["timestamps"].GetKeys()) {
                    dict.Set("timestamps[" + key + "]", DataStorage.db["timestamps"].Get(key));
                }
            }
            if (!String.IsNullOrEmpty(signedRequest)) {
                dict.Set("signed_request", signedRequest);
            }
            dict.Set("version", version);
            dict.Set("request_id", requestId);
            return dict;
        }

        // sends an belvavia v2 request, all new requests should use this
        // it takes a request object which is basically the same
        // as before (the new Request("727") part) and callback
        // that is called when the loading finishes.
        public static void SendRequest(Request request, Callback callback = null) {

            // default dictionary
            JSObject dict = setDefaultParams();

            foreach (string key in dict.GetKeys()) {
                object valObj = dict.Get(key) ?? string.Empty;
                request.Add(key, valObj.ToString());
            }

            // A callback already set on the request takes precedence over the argument.
            if (request.callback == null) {
                if (callback != null) {
                    request.callback = callback;
                }
            }

            Processor.enqueue(request);
        }
    }
}
