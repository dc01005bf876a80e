// The 003 app's jobs, each played from scene 0 by tapping its EZ GUI buttons as the host does.
using System.IO;
using Host;
using UnityEngine;
using Xunit;
using Panel = MasterPanelManager.Panel;

namespace Tests {
    public class Jobs003Tests {
        static LSApplication App { get { return AySingleton<LSApplication>.instance; } }

        static Panel Shown() {
            return ((MasterPanelManager)Object.FindObjectOfType(typeof(MasterPanelManager))).GetPanel();
        }

        static void Tap(string path, int frames = 2) {
            Assert.True(Commands.Tap(path), "nothing to tap at " + path);
            Commands.Frames(frames);
        }

        /// <summary>Scene 0 on the main menu, with the player's bits; an error would have the app quit.</summary>
        static void StartApp(int bits = 0) {
            Program.Start(0);
            Commands.Frames(2);
            App.purchases.bits.val = bits;
            Assert.Equal(Panel.MAIN_MENU, Shown());
        }

        [Fact]
        public void StartReadsTheSettingsMakesTheGuidOnceAndShowsTheMainMenu() {
            PlayerPrefs.SetInt("Speed", 3);
            File.Delete(Path.Combine(World.DataPath, "GUID.dat"));
            File.Delete(Path.Combine(World.DataPath, "AnalyticsQueue.dat"));
            StartApp();
            string guid = File.ReadAllText(Path.Combine(World.DataPath, "GUID.dat"));
            Assert.Equal(3, App.gameSpeed);
            Assert.False(string.IsNullOrEmpty(SelraLin.JSONClient.signedRequest));
            Assert.Contains("\"LAUNCH\"", File.ReadAllText(Path.Combine(World.DataPath, "AnalyticsQueue.dat")));
            Assert.Contains("[Panel] MainMenu/BitsCount: 0", Commands.Screen());

            StartApp();
            Assert.Equal(guid, File.ReadAllText(Path.Combine(World.DataPath, "GUID.dat")));
            // Escape goes back a panel, and quits from the main menu.
            Tap("[Panel] MainMenu/PlayButton");
            Input.SetKey(KeyCode.Escape, true);
            Commands.Frames(1);
            Input.SetKey(KeyCode.Escape, false);
            Assert.Equal(Panel.MAIN_MENU, Shown());
            Assert.False(Application.quitRequested);
            Input.SetKey(KeyCode.Escape, true);
            Commands.Frames(1);
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void GameSelectionBuildsEachModeAndGoesToBikeSelection() {
            StartApp();
            Tap("[Panel] MainMenu/PlayButton");
            foreach (GameMode.Name name in new[] { GameMode.Name.CHALLENGE, GameMode.Name.QUICK_PLAY, GameMode.Name.SURVIVAL }) {
                Tap("[Panel] GameSelection/" + (name == GameMode.Name.QUICK_PLAY ? "QuickPlay" : name == GameMode.Name.CHALLENGE ? "Challenge" : "Survival") + "Button");
                Assert.Equal(Panel.BIKE_SELECTION, Shown());
                Assert.Equal(name, AySingleton<GameMode>.instance.GetGameModeName());
                Tap("[Panel] BikeSelection/BackButton");
                Assert.Equal(Panel.GAME_SELECTION, Shown());
            }
            Tap("[Panel] GameSelection/BackButton");
            Assert.Equal(Panel.MAIN_MENU, Shown());
            Assert.Null(AySingleton<GameMode>.instance);
            Assert.False(Application.quitRequested);
        }

        [Fact]
        public void BikeSelectionBuysABikeWithBitsAndTakesAnOwnedOne() {
            File.Delete(Path.Combine(World.DataPath, "purchases.dat"));
            StartApp();
            Tap("[Panel] MainMenu/PlayButton");
            Tap("[Panel] GameSelection/QuickPlayButton");
            int cost = LSPrices.GetBikeCost(2);
            App.purchases.bits.val = cost - 1;
            // Too few bits: the bits store is offered instead.
            Tap("[Panel] BikeSelection/BikeButton2");
            Assert.Contains("not have enough bits", Commands.Screen());
            Tap("[Panel] BikeSelection/Popup/OkButton");
            Assert.Equal(Panel.PURCHASE_BITS, Shown());
            Assert.Equal(cost - 1, App.purchases.bits.val);
            App.PopGUIPanel();
            Commands.Frames(1);

            App.purchases.bits.val = cost + 100;
            Tap("[Panel] BikeSelection/BikeButton2");
            Tap("[Panel] BikeSelection/Popup/OkButton");
            Assert.True(App.purchases.IsBikePurchased(2));
            Assert.Equal(100, App.purchases.bits.val);
            Tap("[Panel] BikeSelection/BackButton");
            Tap("[Panel] GameSelection/BackButton");
            Assert.Contains("[Panel] MainMenu/BitsCount: 100", Commands.Screen());

            // The bike bought is kept, and taking it gives its colour to the game mode.
            StartApp(100);
            Tap("[Panel] MainMenu/PlayButton");
            Tap("[Panel] GameSelection/ChallengeButton");
            Tap("[Panel] BikeSelection/BikeButton2", 40);
            Assert.Equal("Yellow", AySingleton<GameMode>.instance.firstPlayer.color);
            Assert.Equal(Panel.ARENA_SELECT, Shown());
            Assert.False(Application.quitRequested);
        }

        [Fact]
        public void CreditsGoBackAndToTheMainMenu() {
            StartApp();
            Tap("[Panel] MainMenu/CreditsButton");
            Assert.Equal(Panel.CREDITS, Shown());
            Tap("[Panel] CreditScreen/BackButton");
            Assert.Equal(Panel.MAIN_MENU, Shown());
            Tap("[Panel] MainMenu/CreditsButton");
            Tap("[Panel] CreditScreen/MainMenuButton");
            Assert.Equal(Panel.MAIN_MENU, Shown());
            Assert.Equal(1, App.PanelStackCount());
        }
    }
}
