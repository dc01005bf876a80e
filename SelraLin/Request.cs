/*
 * Describes one call for Processor: its URL, form parameters, callback, timeout and spinner flag,
 * with urlPrefix and context shared by all requests.
 */
using System;
using System.Collections.Generic;

namespace SelraLin {

    public class Request {
        public Callback callback;
        // the url
        public string requestUrl = "";
        // the parameters
        public Dictionary<string, string> parameters;
        // the type (POST or GET)
        private string _type = "POST";
        public string type { get { return _type; } }
        // the request body
        private byte[] _body = null;
        // the timeout for each request
        public float requestTimeout = 25.0f;
        // spinner property
        public bool showLoadingSpinner = false;
        
        public static string urlPrefix = "";
        /// <summary>
        /// Sent as "context" in every analytics payload.
        /// </summary>
        public static string context = "oauth";

        public Request(string url) {
            parameters = new Dictionary<string, string>();
            // A URL starting with http is used as given; any other name is joined to urlPrefix, so
            // Request("analytics") with urlPrefix P targets P/analytics.json.
            if (url.StartsWith("http")) {
                requestUrl = url;
            } else {
                requestUrl = urlPrefix + "/" + url + ".json";
            }
        }

        // add a variable to request object
        public void Add(string key, string value) {
            // The first value for a key wins and later ones are logged and dropped, which lets a
            // caller's own parameters take precedence over the defaults that
            // JSONClient.SendRequest adds afterward.
            if (parameters.ContainsKey(key)) {
                    AyLog.LogWarning("key " + key + " already exists in this request! ignoring new key/val pair (" + key + "/" + value + ") and keeping old val(" + parameters[key] + ")");
                    return;
                }
            parameters.Add(key, value);
        }
    }
}
