// Stand-in for the game's backend server (a game's server, not rebuilt): a small HTTP server on
// 127.0.0.1 answering the paths the game posts to (analytics, version check, purchase verification)
// from what is posted, in the reply shape BackendDispatcher reads: {"error":{"message":...}} or
// {"data":{"results":...}}. The purchase verification refuses unless a test sets it to accept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public static class BackendServer {
    // Request.urlPrefix + "/analytics.json", CheckVersionNumber's URL and ConfirmBitsPurchase's URL.
    const string AnalyticsPath = "/lightspeeder/analytics.json";
    const string VersionPath = "/lightspeeder.php";
    const string PurchasePath = "/verify_purchase.php";

    static HttpListener listener;
    static string currentVersion;

    /// <summary>The analytics events received: each one's base data, with its "metadata" added.</summary>
    public static readonly List<Hashtable> Events = new List<Hashtable>();
    /// <summary>For tests only: the purchase verification accepts instead of refusing.</summary>
    public static bool AcceptPurchasesForTest;

    /// <summary>Starts answering on the given port (a free one when 0); returns "127.0.0.1:port".</summary>
    public static string Start(string version, int port = 0) {
        if (port == 0) {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        currentVersion = version;
        Events.Clear();
        AcceptPurchasesForTest = false;
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        HttpListener running = listener;
        Thread thread = new Thread(() => Serve(running));
        thread.IsBackground = true;
        thread.Start();
        return "127.0.0.1:" + port;
    }

    public static void Stop() { listener.Close(); }

    static void Serve(HttpListener running) {
        while (true) {
            HttpListenerContext context;
            try {
                context = running.GetContext();
            } catch (Exception) {
                return; // stopped
            }
            string reply;
            try {
                reply = Answer(context.Request.Url.AbsolutePath, ReadForm(context.Request));
                if (reply == null) {
                    context.Response.StatusCode = 404;
                    reply = Error("No such path");
                }
            } catch (Exception e) {
                context.Response.StatusCode = 500;
                reply = Error(e.Message);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static NameValueCollection ReadForm(HttpListenerRequest request) {
        using (StreamReader reader = new StreamReader(request.InputStream)) return HttpUtility.ParseQueryString(reader.ReadToEnd());
    }

    static string Answer(string path, NameValueCollection form) {
        switch (path) {
            case AnalyticsPath: return Results("received", ReceiveEvents(form["payload"]));
            case VersionPath:
                if (Older(form["v"], currentVersion)) {
                    return Error("A newer version (" + currentVersion + ") is available. Please update the game.");
                }
                return Results("version", currentVersion);
            case PurchasePath:
                return AcceptPurchasesForTest ? Results("verified", true) : Error("The purchase could not be verified.");
            default: return null;
        }
    }

    /// <summary>The payload is one [baseData, metadata] pair, or an array of such pairs.</summary>
    static int ReceiveEvents(string payload) {
        ArrayList pairs = (ArrayList)MiniJSON.jsonDecode(payload);
        if (pairs[0] is Hashtable) pairs = new ArrayList { pairs };
        foreach (ArrayList pair in pairs) {
            Hashtable e = (Hashtable)pair[0];
            e["metadata"] = pair[1];
            Events.Add(e);
        }
        return pairs.Count;
    }

    /// <summary>Dotted versions compared part by part as numbers; missing parts count as 0.</summary>
    static bool Older(string version, string than) {
        string[] a = version.Split('.'), b = than.Split('.');
        for (int i = 0; i < Math.Max(a.Length, b.Length); i++) {
            int x = i < a.Length ? int.Parse(a[i]) : 0, y = i < b.Length ? int.Parse(b[i]) : 0;
            if (x != y) return x < y;
        }
        return false;
    }

    static string Error(string message) {
        Hashtable error = new Hashtable();
        error["message"] = message;
        Hashtable reply = new Hashtable();
        reply["error"] = error;
        return MiniJSON.jsonEncode(reply);
    }

    static string Results(string key, object value) {
        Hashtable results = new Hashtable();
        results[key] = value;
        Hashtable data = new Hashtable();
        data["results"] = results;
        Hashtable reply = new Hashtable();
        reply["data"] = data;
        return MiniJSON.jsonEncode(reply);
    }
}
