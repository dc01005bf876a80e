// Issue 7: the app's services (version check, backend dispatcher, analytics, crash reporting,
// encrypted files, highscores) and the bits and powerups purchases, through the game's own code.
// Tests that talk to the backend start its stand-in themselves and point GAME_BACKEND at it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using SelraLin;
using UnityEngine;
using Xunit;

namespace Tests {
    public class ServicesTests {
        /// <summary>
        /// Starts a BackendServer for the given version and passes its address through
        /// GAME_BACKEND. The variable is cleared and the server stopped even when the test throws.
        /// </summary>
        static void Online(string version, Action test) {
            Environment.SetEnvironmentVariable("GAME_BACKEND", BackendServer.Start(version));
            try { test(); } finally { Environment.SetEnvironmentVariable("GAME_BACKEND", null); BackendServer.Stop(); }
        }

        /// <summary>
        /// Runs the host program with the given options plus a three-command script and returns
        /// everything it printed.
        /// </summary>
        static string Host(params string[] args) {
            string script = Path.Combine(World.DataPath, "services.txt");
            File.WriteAllText(script, "run 60\nscreen\nquit\n");
            try {
                return World.Console(() => Program.Main(args.Concat(new[] { "--script", script }).ToArray()));
            } finally {
                // A backend is stopped only if GAME_BACKEND is set after the run, and the variable
                // is cleared so the next test starts without it.
                if (Environment.GetEnvironmentVariable("GAME_BACKEND") != null) BackendServer.Stop();
                Environment.SetEnvironmentVariable("GAME_BACKEND", null);
            }
        }

        /// <summary>
        /// The pending analytics lines as text, or "" when the queue file does not exist.
        /// </summary>
        static string Queued() { return AyIO.StringFromFile("AnalyticsQueue.dat"); }

        [Fact]
        public void TheVersionCheckPopsUpTheServersMessageOnlyForAnOlderVersion() {
            // A backend reporting 9.0 is newer than the app, so its message is shown in a popup.
            string older = Host("--backend-version", "9.0");
            Assert.Contains("AppPopup/Message: A newer version (9.0) is available", older);

            string current = Host();
            Assert.Contains("Version number verified", current);
            Assert.StartsWith("https://", Request.urlPrefix);
            Assert.StartsWith("https://", new CheckVersionNumber("1", null).url);
            Assert.DoesNotContain("newer version", current);

            AyLog.isDebugMode = true;
            // Debug mode is on so that any request sent would log "SEND request"; offline, neither
            // that line nor the version check appears.
            string offline = Host("--offline", "--backend-version", "9.0");
            AyLog.isDebugMode = false;
            Assert.DoesNotContain("SEND request", offline);
            Assert.DoesNotContain("Version number", offline);
        }

        /// <summary>
        /// Simulates a store purchase of the product with an order receipt, taps its button by the
        /// upper-cased id, and waits up to 3000 frames for the message box to leave "Verifying
        /// purchase...".
        /// </summary>
        static void BuyBits(string productId, string expectedMessage) {
            IABAndroid.SimulatePurchaseForTest(productId, "{\"orders\":[{\"productId\":\"" + productId + "\"}]}", "signature");
            Commands.Frames(1);
            Assert.True(Commands.Tap("[Panel] PurchaseBitsScreen/" + productId.ToUpper()));
            Assert.True(World.RunUntil(() => AySingleton<LSApplication>.instance.messageBoxContents != "Verifying purchase...", 3000));
            Assert.Equal(expectedMessage, AySingleton<LSApplication>.instance.messageBoxContents);
        }

        [Fact]
        public void BoughtBitsAreAddedOnlyWhenTheBackendVerifiesThePurchase() {
            // Deleting the saved purchases makes the bit count start at 0.
            File.Delete(AyIO.FullPath("purchases.dat"));
            Online("1.0.0", () => {
                Program.Start(0);
                Commands.Frames(2);
                LSApplication app = AySingleton<LSApplication>.instance;
                Assert.True(Commands.Tap("[Panel] MainMenu/BuyBitsButton"));
                Commands.Frames(1);
                Assert.True(Commands.Tap("[Panel] PurchaseBitsScreen/BITS_1000"));
                Assert.Equal("Purchase failed", app.messageBoxContents); // billing unsupported

                List<string> errors = new List<string>();
                // Collects every error message the dispatcher reports.
                AySingleton<BackendDispatcher>.instance.OnAllErrors += errors.Add;
                // The backend refuses this purchase: one error is reported, no bits are added and
                // the app keeps running.
                BuyBits("bits_5000", "Purchase not verified");
                Assert.Equal(new[] { "The purchase could not be verified." }, errors);
                Assert.Equal(0, app.purchases.bits.val);
                Assert.False(Application.quitRequested);

                BackendServer.AcceptPurchasesForTest = true;
                // Once accepted, the 5000 bits are saved to disk, as a fresh Purchasables loading
                // 5000 shows, and the purchase is queued for analytics.
                BuyBits("bits_5000", "");
                Assert.Equal(5000, app.purchases.bits.val);
                Purchasables saved = new Purchasables();
                saved.Load();
                Assert.Equal(5000, saved.bits.val);
                Assert.Contains("\"object_name\":\"BITS_5000\"", Queued());

                // SetBackend swaps the processor: the test's LocalBackend approves what the server refuses.
                BackendServer.AcceptPurchasesForTest = false;
                AySingleton<BackendDispatcher>.instance.SetBackend(new GameObject("local").AddComponent<LocalBackend>().ProcessCommand);
                BuyBits("bits_1000", "");
                // 5000 from before plus 1000 approved by the local backend gives 6000.
                Assert.Equal(6000, app.purchases.bits.val);
            });
        }

        [Fact]
        public void APowerupBoughtWithBitsFillsASlotOfTheNextRound() {
            Program.Start(0);
            Commands.Frames(2);
            LSApplication app = AySingleton<LSApplication>.instance;
            // 250 bits is enough for Jump but not for the 500-bit Juggernaut.
            app.purchases.bits.val = 250;
            GameMode.BuildGameMode(GameMode.Name.CHALLENGE);
            TelvetroGameMode mode = (TelvetroGameMode)AySingleton<GameMode>.instance;
            mode.progression.SetCurrentLevel(2); // a level past the tutorial
            app.RestartSceneAtPowerups();
            // Waits until the powerup panel is shown and loading has finished before tapping.
            Assert.True(World.RunUntil(() => GameObject.Find("[Panel] PowerUPScreen") != null && GameObject.Find("[Panel] PowerUPScreen").active && !app.isLoading, 100));
            Commands.Frames(1);

            Assert.True(Commands.Tap("[Panel] PowerUPScreen/Juggernaut")); // 500 bits: too few
            Assert.Equal(250, app.purchases.bits.val);
            Assert.True(Commands.Tap("[Panel] PowerUPScreen/Jump"));
            Assert.True(Commands.Tap("[Panel] PowerUPScreen/Jump")); // the one slot is full
            // 250 minus 150 is a 100-bit Jump; the second tap charged nothing because the one slot
            // was already taken.
            Assert.Equal(150, app.purchases.bits.val);
            Assert.Contains("\"object_name\":\"Jump\"", Queued());
            Assert.True(Commands.Tap("[Panel] PowerUPScreen/PlayButton"));
            // Waits for the round to create its first player, whose bike holds the bought powerup.
            Assert.True(World.RunUntil(() => GameModerator.GetInstance() != null && GameModerator.GetInstance().firstPlayerInfo != null, 300));
            Assert.Equal(PowerupType.Jump, GameModerator.GetInstance().firstPlayerInfo.bikeScript.powerups.holdingPowerups[0].ptype);
        }

        [Fact]
        public void AnalyticsAreSentWhenEnoughEventsWaitAtTheInterval() {
            File.Delete(AyIO.FullPath("AnalyticsQueue.dat"));
            Online("1.0.0", () => {
                Program.Start(0);
                Commands.Frames(1850); // past the 60 s interval with 2 events waiting: nothing sent
                Assert.Empty(BackendServer.Events);
                // With the two events already waiting, eight page views make ten; LAUNCH is the
                // first of them, and nine are page views.
                for (int i = 0; i < 8; i++) AySingleton<LSAnalytics>.instance.PageView(MasterPanelManager.Panel.CREDITS);
                Commands.Frames(1750);
                Assert.True(World.RunUntil(() => BackendServer.Events.Count == 10, 300));
                Assert.Equal("LAUNCH", BackendServer.Events[0]["object_name"]);
                Assert.Equal(9, BackendServer.Events.Count(e => (string)e["action"] == "PAGE_VIEW"));
                // After sending, the analytics queue file is empty.
                Assert.Equal("", Queued());
            });
        }

        [Fact]
        public void AnErrorLogIsReportedAsACrashAndItsFlagTellsTheNextLaunch() {
            string flag = AyIO.FullPath("CrashDetectorFlag.dat");
            Program.Start(0);
            string launch = AySingleton<LSApplication>.instance.launchInstance.ToString();
            // While the app runs, the flag file holds the launch instance.
            Assert.Equal(launch, File.ReadAllText(flag));
            // Pausing removes the flag and resuming writes it again.
            Engine.Broadcast("OnApplicationPause", true);
            Assert.False(File.Exists(flag));
            Engine.Broadcast("OnApplicationPause", false);
            Assert.True(File.Exists(flag));

            // An error log makes the app request a quit and queue an error event carrying the
            // message.
            Debug.LogError("boom");
            Commands.Frames(2);
            Assert.True(Application.quitRequested);
            Assert.Contains("\"message\":\"boom\"", Queued());

            bool crashed;
            // With the flag still present, a new detector reports the earlier launch instance and
            // sets crashed.
            Assert.Equal(launch, new AyCrashDetector("next", out crashed).GetLastCrashInstance());
            Assert.True(crashed);
            Request.urlPrefix = ""; // as a new process starts
            Online("1.0.0", () => {
                Program.Start(0); // the next launch sends the crash report
                // The waiting APP_ERROR event reaches the backend with "boom" in its metadata.
                Assert.True(World.RunUntil(() => BackendServer.Events.Any(e => (string)e["action"] == "APP_ERROR"), 300));
                Assert.Equal("boom", ((Hashtable)BackendServer.Events.First(e => (string)e["action"] == "APP_ERROR")["metadata"])["message"]);
            });
        }

        [Fact]
        public void EncryptedFilesReadBackWhatWasWrittenAndHideIt() {
            string path = AyIO.FullPath("cHighscores.dat");
            File.Delete(path);
            Program.Start(0); // LSApplication initializes AyCrypt
            AySingleton<ChHighscores>.instance.Initialize(3);
            AySingleton<ChHighscores>.instance.SubmitNewScore(1, 420);
            // The stored score does not appear as plain text, yet a restart reads 420 back.
            Assert.DoesNotContain("420", File.ReadAllText(path));
            Program.Start(0);
            AySingleton<ChHighscores>.instance.Initialize(3);
            Assert.Equal(420, AySingleton<ChHighscores>.instance.GetHighscoreForLevel(1));

            // The third argument encrypts the text, so the raw file hides it while the matching
            // read returns it.
            AyUtil.StringToFile("plain words", "secret.dat", true);
            Assert.DoesNotContain("plain", AyIO.StringFromFile("secret.dat"));
            Assert.Equal("plain words", AyUtil.StringFromFile("secret.dat", true));
            AySingleton<LSApplication>.instance.purchases.Save();
            Assert.NotEqual("", AyIO.StringFromFile("purchases.dat"));
            // Saved purchases are written non-empty and without the word "bits" in plain text.
            Assert.DoesNotContain("bits", AyIO.StringFromFile("purchases.dat"));
        }

        [Fact]
        public void HighscoresKeepAndOrderTheirScoresInPlayerPrefs() {
            // Scores live in PlayerPrefs, so clearing them gives both boards an empty start.
            PlayerPrefs.DeleteAll();
            LeaderboardScores board = new LeaderboardScores();
            board.AddScore("ann", 30f);
            board.AddScore("bob", 50f);
            TelvetroHighscores survival = TelvetroHighscores.GetInstance();
            survival.AddScore("cy", 40f);
            Program.Start(0);
            Assert.Equal(new[] { "bob", "cy", "ann" }, board.PrintScores().Select(s => s.playerName));
            // OrganizeScores puts each name after its rank, highest score first.
            Assert.Equal(new[] { "1bob", "2cy", "3ann" }, survival.OrganizeScores(40f).Select(s => s.playerName));

            survival.SubmitSurvivalScore(300, 0);
            survival.SubmitSurvivalScore(700, 1);
            // The survival best is the sum of the level scores, 300 + 700, while the current score
            // is the last one submitted.
            Assert.Equal(1000, survival.GetSurvivalHighScore());
            Assert.Equal(700, survival.GetCurrentScore());
            survival.SurvivalGameOverScore();
            // Game over resets the survival total to 0; level bests stay, so level 1 keeps 300
            // over the later 200.
            Assert.Equal(0, survival.GetSurvivalHighScore());
            survival.SubmitSurvivalScore(200, 1);
            survival.SurvivalGameOverScore();
            Assert.Equal(300, survival.GetLevelHighScore(1));
            Assert.Equal(700, survival.GetLevelHighScore(2));
            // The best stays: a lower score, or a score sent before this session has read the best.
            survival.SubmitSurvivalScore(900, 3);
            survival.SubmitSurvivalScore(400, 3);
            // A second instance has not read the stored best, and the current score of the first
            // stays at 900.
            new TelvetroHighscores().SubmitSurvivalScore(500, 4);
            Assert.Equal(900, survival.GetCurrentScore());
        }
    }
}
