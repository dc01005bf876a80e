// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through HttpClient. The backend hosts the
// game names (*.backend.example) go to the machine the GAME_BACKEND setting ("host:port") names;
// unset, a request to them fails as offline. Other addresses are requested as they are.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
    public sealed class WWWForm {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public sealed class WWW : IDisposable {
        public const string OfflineMessage = "The Internet connection appears to be offline.";
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        public string url { get; private set; }
        public string error { get; private set; }
        public string text { get; private set; }
        public byte[] bytes { get; private set; }
        /// <summary>While the answer is on its way, asking waits up to one frame step of real time, so
        /// the game's clock (and its request timeouts) does not outrun the network.</summary>
        public bool isDone { get { return task.Wait(TimeSpan.FromSeconds(Time.frameStep)); } }

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form) {
            this.url = url;
            task = Run(Redirect(url), form);
        }

        /// <summary>Where a backend host named by the game is sent: the GAME_BACKEND machine, or nowhere.</summary>
        public static string Redirect(string url) {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.Host.EndsWith("backend.example")) return url;
            string backend = Environment.GetEnvironmentVariable("GAME_BACKEND");
            if (string.IsNullOrEmpty(backend)) return null;
            return uri.Scheme.Replace("https", "http") + "://" + backend + uri.PathAndQuery;
        }

        async Task Run(string target, WWWForm form) {
            text = "";
            if (target == null) { error = OfflineMessage; return; }
            try {
                HttpResponseMessage resp = form == null
                    ? await client.GetAsync(target).ConfigureAwait(false)
                    : await client.PostAsync(target, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
                bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                text = Encoding.UTF8.GetString(bytes);
                if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            } catch (Exception e) {
                error = e is HttpRequestException ? OfflineMessage : e.Message;
            }
        }

        public void Dispose() { }
    }
}
