// A listener on 127.0.0.1 that a test starts: it records each posted form and answers with the text given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Tests {
    public sealed class HttpStub : IDisposable {
        readonly HttpListener listener = new HttpListener();
        public readonly List<Dictionary<string, string>> Forms = new List<Dictionary<string, string>>();
        public readonly List<string> Paths = new List<string>();
        public Func<string, string> Reply = path => "{}";
        public readonly string Url;

        public HttpStub() {
            // Binding port 0 on loopback makes the system pick a free port; the probe is stopped
            // at once so the HttpListener can take that port for Url.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // Serve runs on the thread pool, so the constructor returns with the listener already
            // accepting requests.
            Task.Run(Serve);
        }

        async Task Serve() {
            while (listener.IsListening) {
                HttpListenerContext ctx;
                // Once Dispose stops the listener, the pending wait throws and the loop ends.
                try { ctx = await listener.GetContextAsync(); } catch { return; }
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                Dictionary<string, string> form = new Dictionary<string, string>();
                // The body is read as URL-encoded form fields: "a=1&b" gives a="1" and b=""; a
                // name given twice keeps its last value.
                foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
                    string[] kv = pair.Split('=', 2);
                    form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
                }
                // The answer is chosen by request path; unless a test replaces Reply, every path
                // gets "{}".
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(Reply(ctx.Request.Url.AbsolutePath));
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
                // Paths and Forms grow together under one lock, one entry per request at the same
                // index, after the answer has been sent.
                lock (Forms) { Paths.Add(ctx.Request.Url.AbsolutePath); Forms.Add(form); }
            }
        }

        public void Dispose() { listener.Stop(); }
    }
}
