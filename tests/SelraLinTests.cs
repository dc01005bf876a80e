/*
 * Unit tests for the SelraLin layer, each driving one piece directly: JSObject reading and writing
 * JSON, DataStorage merging replies into its db and saving them, JSONClient posting a Request to a
 * local HttpStub and calling back, Analytics queuing lines in a file and flushing them, the
 * signed-request format, and the file and log helpers. The tests share static state such as
 * DataStorage.db, Request.urlPrefix, JSONClient.signedRequest and AyLog.isDebugMode, so each one
 * sets what it reads first, and several put it back at the end. Asynchronous steps are awaited
 * with World.RunUntil, which steps engine frames until a condition holds.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using SelraLin;
using UnityEngine;
using Xunit;

namespace Tests {
    public class SelraLinTests {
        [Fact]
        public void JSObjectParsesAndWritesNestedJson() {
            JSObject o = JSObject.FromJSON("{\"a\":{\"n\":3,\"s\":\"x\",\"b\":true},\"list\":[1,2]}");
            Assert.Equal(3, o["a"].Get<int>("n"));
            Assert.Equal("x", o["a"].Get<string>("s"));
            Assert.True(o["a"].Get<bool>("b"));
            Assert.Equal(2, o.Get<ArrayList>("list").Count);
            Assert.True(o["list"].isArrayList);
            // Array elements are reached by their position written as a string key, and an untyped
            // Get gives a JSON number back as a double, so list[1] comes back as 2.0 rather than
            // the int 2.
            Assert.Equal(2.0, o["list"].Get("1"));

            // Setting a key to null removes it, both in memory and after a round trip through
            // ToJSON and FromJSON, so no null member is written out.
            o["a"].Set("s", null);
            Assert.False(o["a"].Has("s"));
            JSObject back = JSObject.FromJSON(o.ToJSON());
            Assert.Equal(3, back["a"].Get<int>("n"));
            Assert.False(back["a"].Has("s"));

            JSObject arr = JSObject.FromJSON("[{\"k\":1}]");
            Assert.True(arr.isArrayList);
            Assert.Equal("[{\"k\":1}]", arr.ToJSON());
            // Twelve elements, so the positions include two-digit ones; the written text must list
            // every element in its original order and keep strings, nested objects and arrays,
            // null and true as they were.
            string mixed = "[3,\"x\",{\"k\":1},[2],null,true,6,7,8,9,10,11]";
            Assert.Equal(mixed, JSObject.FromJSON(mixed).ToJSON()); // in order, plain values kept
            // Text that is not JSON gives back a JSObject whose data is null instead of throwing.
            Assert.Null(JSObject.FromJSON("not json").data);
        }

        [Fact]
        public void DataStorageMergesAReplyAndSavesIt() {
            // The seed has goal g1 with a gold currency and goal g2, so the merge below can be
            // checked for adding, keeping and deleting entries.
            DataStorage.db = JSObject.FromJSON("{\"user\":{\"name\":\"old\",\"keep\":1}," +
                "\"user_game_world_goals\":{\"g1\":{\"type\":\"Goal\",\"currencies\":{\"gold\":{\"balance\":1}}},\"g2\":{\"type\":\"Goal\"}}}");
            // The saved file is deleted so that the later wait can only succeed through a new
            // write.
            string path = AyIO.FullPath("DataStorage.json");
            File.Delete(path);

            // This reply carries no timestamps, and the assertion below expects the db to stay
            // unchanged, with the name still "old".
            DataStorage.parseData(JSObject.FromJSON("{\"user\":{\"name\":\"new\"}}"));
            Assert.Equal("old", DataStorage.db["user"].Get<string>("name"));

            // With timestamps, each section is merged: game_world's pinata goes to
            // game_world_pinatas, its shop extension goes to game_world_shop, and user_game_world
            // entries of type Goal go to user_game_world_goals. A __DELETED__ flag removes its
            // entry.
            DataStorage.parseData(JSObject.FromJSON("{\"timestamps\":{\"user\":5,\"game_world\":6,\"user_game_world\":7,\"globals\":8}," +
                "\"user\":{\"name\":\"new\"}," +
                "\"game_world\":{\"pinata\":{\"p\":1},\"extensions\":{\"shop\":{\"s\":2}}}," +
                "\"user_game_world\":{\"g1\":{\"type\":\"Goal\",\"currencies\":{\"silver\":{\"balance\":2}}},\"g2\":{\"type\":\"Goal\",\"__DELETED__\":true}}," +
                "\"currencies\":{\"Level\":{\"balance\":4}},\"globals\":{\"x\":1}}"));

            Assert.Equal("new", DataStorage.db["user"].Get<string>("name"));
            // "keep" survives, so a merge adds or replaces single keys rather than whole objects;
            // the same holds one level deeper, where g1 keeps gold and gains silver.
            Assert.Equal(1, DataStorage.db["user"].Get<int>("keep"));
            Assert.True(DataStorage.db["game_world_pinatas"].Has("p"));
            Assert.True(DataStorage.db["game_world_shop"].Has("s"));
            Assert.True(DataStorage.db["user_game_world_goals"]["g1"]["currencies"].Has("gold"));
            Assert.True(DataStorage.db["user_game_world_goals"]["g1"]["currencies"].Has("silver"));
            Assert.False(DataStorage.db["user_game_world_goals"].Has("g2"));
            Assert.Equal(4, DataStorage.db["currencies"]["Level"].Get<int>("balance"));
            Assert.Equal(7, DataStorage.db["timestamps"].Get<int>("user_game_world"));
            // The save happens in the background, so the test steps up to 500 frames until the
            // file holds the new section.
            Assert.True(World.RunUntil(() => File.Exists(path) && File.ReadAllText(path).Contains("game_world_shop"), 500));
            for (int i = 0; i <= 300; i++) // replies parsed while earlier saves are still writing
                DataStorage.parseData(JSObject.FromJSON("{\"timestamps\":{\"user\":" + i + "},\"user\":{\"n\":" + i + "}}"));
            // The file must end with the state from the last reply, i = 300, whatever order the
            // overlapping writes finish in.
            Assert.True(World.RunUntil(() => File.ReadAllText(path).Contains("\"n\":300"), 500));
            // Clears the shared db so later tests do not start from this state.
            DataStorage.db = null;
        }

        [Fact]
        public void ARequestIsPostedParsedMergedAndCalledBack() {
            using (HttpStub server = new HttpStub()) {
                server.Reply = p => "{\"timestamps\":{\"user\":9},\"user\":{\"name\":\"srv\"},\"data\":{\"ok\":1}}";
                // The request name "thing" is placed after this prefix with ".json" appended,
                // giving the path /api/thing.json checked below.
                Request.urlPrefix = server.Url + "/api";
                // The stored user timestamp is sent back to the server as the form field
                // timestamps[user].
                DataStorage.db = JSObject.FromJSON("{\"timestamps\":{\"user\":1}}");
                JSONClient.signedRequest = "sig.payload";
                JSObject got = null;
                Request req = new Request("thing");
                req.requestTimeout = 1000f;
                req.Add("a", "1");
                // The callback gets the reply text and its parsed JSObject; got turns non-null
                // only once the answer has been parsed.
                JSONClient.SendRequest(req, (text, obj) => got = obj);
                Assert.True(World.RunUntil(() => got != null));

                Assert.Equal("/api/thing.json", server.Paths[0]);
                Assert.Equal("1", server.Forms[0]["a"]);
                Assert.Equal(JSONClient.version, server.Forms[0]["version"]);
                Assert.Equal("1", server.Forms[0]["timestamps[user]"]);
                Assert.Equal("sig.payload", server.Forms[0]["signed_request"]);
                Assert.Contains("c", server.Forms[0]["request_id"]);
                Assert.Equal(1, got["data"].Get<int>("ok"));
                // Because the reply carries timestamps, its user block is merged into
                // DataStorage.db as well as being handed to the callback.
                Assert.Equal("srv", DataStorage.db["user"].Get<string>("name"));

                // An error answer still reaches the callback as an ordinary parsed object.
                server.Reply = p => "{\"error\":{\"message\":\"bad\"}}";
                got = null;
                string log = World.Console(() => {
                    JSONClient.SendRequest(new Request("thing"), (text, obj) => got = obj);
                    World.RunUntil(() => got != null);
                });
                Assert.Equal("bad", got["error"].Get<string>("message"));
                Assert.DoesNotContain("Error", log); // the server's answer is no crash
                JSONClient.signedRequest = null;
                DataStorage.db = null;
            }
        }

        [Fact]
        public void AnOfflineOrTimedOutRequestNeverCallsBack() {
            Engine.Reset(); // the timeout counts scaled time: a slow motion left by another test would stretch it
            bool called = false;
            // A request to an unreachable host; its callback must never run.
            JSONClient.SendRequest(new Request("http://api.backend.example/x"), (t, o) => called = true);
            using (HttpStub silent = new HttpStub()) {
                // The stub sleeps 1500 ms before answering, three times the 0.5 s timeout set
                // below.
                silent.Reply = p => { System.Threading.Thread.Sleep(1500); return "{}"; };
                Request slow = new Request(silent.Url + "/slow");
                slow.requestTimeout = 0.5f;
                StringWriter log = new StringWriter();
                TextWriter console = Console.Out;
                Console.SetOut(log);
                JSONClient.SendRequest(slow, (t, o) => called = true);
                // Console output is redirected by hand here so that the log can be polled while
                // frames run.
                World.RunUntil(() => log.ToString().Contains("Timeout! 1"));
                Console.SetOut(console);
                // The stub records a request only after its Reply returns, so the list is still
                // empty while the answer sleeps.
                Assert.Empty(silent.Paths); // the slow answer is not waited for
                Assert.True(log.ToString().Contains("Connection Timeout! 2"), log.ToString());
                Assert.Contains("Connection Timeout! 1", log.ToString());
                // The late answer, once sent, calls nothing back either.
                Assert.True(World.RunUntil(() => { lock (silent.Forms) return silent.Paths.Count == 1; }));
            }
            // Neither the unreachable request nor the timed-out one called back, even after the
            // late answer arrived.
            Assert.False(called);
        }

        [Fact]
        public void AnalyticsQueuesLinesAndSendsThemInOneRequest() {
            string queue = AyIO.FullPath("AnalyticsQueue.dat");
            File.Delete(queue);
            // Resetting the private flag through reflection makes the next Analytics call run its
            // initialization again and reread the queue file.
            typeof(Analytics).GetField("_initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // One empty line more than the allowed maximum: initialization drops the whole queue
            // and deletes the file, as the two assertions below expect.
            File.WriteAllLines(queue, new string[Analytics.maximumNumberOfRequestsInStorageAtInitialization + 1]);
            Assert.Equal(0, Analytics.QueuedRequestCount());
            Assert.False(File.Exists(queue));

            JSObject e = new JSObject();
            // The DateTime is written out in the form "2020-01-02 03:04:05Z", as checked below.
            e.Set("time", new DateTime(2020, 1, 2, 3, 4, 5));
            e.Set("object_type", "bike");
            Analytics.QueueRequest("buy", e);
            Analytics.QueueRequest("quit", e);
            Assert.Equal(2, Analytics.QueuedRequestCount());
            Assert.Equal(2, File.ReadAllLines(queue).Length);

            using (HttpStub server = new HttpStub()) {
                Request.urlPrefix = server.Url;
                // The queue and its file are cleared as soon as the request is sent, before the
                // server has answered.
                Analytics.SendQueuedRequests();
                Assert.Equal(0, Analytics.QueuedRequestCount());
                Assert.False(File.Exists(queue));
                Assert.True(World.RunUntil(() => server.Forms.Count > 0));
                Assert.Equal("/analytics.json", server.Paths[0]);
                // The payload field is a JSON array with one entry per queued line, and each entry
                // is itself an array whose element 0 holds the action and the event's fields.
                JSObject payload = JSObject.FromJSON(server.Forms[0]["payload"]);
                Assert.True(payload.isArrayList);
                Assert.Equal("buy", payload["0"]["0"].Get<string>("action"));
                Assert.Equal("2020-01-02 03:04:05Z", payload["0"]["0"].Get<string>("time"));
                Assert.Equal("bike", payload["1"]["0"].Get<string>("object_type"));
            }
        }

        [Fact]
        public void SignedRequestIsSignatureDotPayload() {
            string signed = BelvaviaUtil.GenerateSignedRequest("u1", "{\"n\":1}", "v", "secret");
            string[] parts = signed.Split('.');
            // The payload is base64url text, so '-' and '_' are mapped back to '+' and '/' before
            // standard decoding.
            string payload = Encoding.UTF8.GetString(Convert.FromBase64String(parts[1].Replace('-', '+').Replace('_', '/')));
            JSObject json = JSObject.FromJSON(payload);
            Assert.Equal("u1", json.Get<string>("user_id"));
            Assert.Equal(1, json["user"].Get<int>("n"));
            Assert.Equal("HMAC-SHA256", json.Get<string>("algorithm"));
            // The signature is HMAC-SHA256 of the encoded payload text under the secret,
            // base64url-encoded and placed before the dot.
            byte[] mac = new HMACSHA256(Encoding.UTF8.GetBytes("secret")).ComputeHash(Encoding.UTF8.GetBytes(parts[1]));
            Assert.Equal(Convert.ToBase64String(mac).Replace('+', '-').Replace('/', '_'), parts[0]);
        }

        [Fact]
        public void FilesAndLogging() {
            AyIO.StringToFile("a", "io.txt");
            AyIO.AppendLineToFile("b", "io.txt");
            // StringToFile writes without a line end and AppendLineToFile adds one, giving "ab"
            // plus a newline.
            Assert.Equal("ab" + Environment.NewLine, AyIO.StringFromFile("io.txt"));
            // A missing file reads as the empty string rather than throwing.
            Assert.Equal("", AyIO.StringFromFile("missing.txt"));
            int lines = 0;
            AyIO.ProcessEachLineFromFile(l => lines++, "io.txt");
            // A null callback is accepted; the count stays at 1 from the first pass.
            AyIO.ProcessEachLineFromFile(null, "io.txt");
            Assert.Equal(1, lines);

            // With debug mode off only errors reach the console; turning it on lets plain log
            // lines through.
            AyLog.isDebugMode = false;
            string quiet = World.Console(() => { AyLog.Log("info"); AyLog.LogWarning("warn"); AyLog.LogError("err"); });
            Assert.DoesNotContain("info", quiet);
            Assert.DoesNotContain("warn", quiet);
            Assert.Contains("err", quiet);
            AyLog.isDebugMode = true;
            Assert.Contains("info", World.Console(() => AyLog.Log("info")));
            AyLog.isDebugMode = false;
        }
    }
}
