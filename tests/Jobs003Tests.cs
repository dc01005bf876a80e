// The 003 app's jobs, each played from scene 0 by tapping its EZ GUI buttons as the host does.
using System.IO;
using Host;
using UnityEngine;
using Xunit;
using Panel = MasterPanelManager.Panel;
using Result = ResultsScreenPanelManager.Panel;

namespace Tests {
    /// <summary>
    /// Each test begins by setting the player prefs and data files it depends on, then calls
    /// StartApp, so scene 0 starts on the state the test has chosen. The class keeps no fields
    /// between tests.
    /// </summary>
    public class Jobs003Tests {
        /// <summary>
        /// Read from the singleton on every access, so a test never holds an instance fetched
        /// before a later StartApp.
        /// </summary>
        static LSApplication App { get { return AySingleton<LSApplication>.instance; } }

        /// <summary>
        /// Needs a MasterPanelManager in the scene. If there is none, the cast gives null and the
        /// GetPanel call throws.
        /// </summary>
        static Panel Shown() {
            return ((MasterPanelManager)Object.FindObjectOfType(typeof(MasterPanelManager))).GetPanel();
        }

        /// <summary>
        /// Commands.Tap returns false when nothing at the path can be tapped, and the assert then
        /// fails with that path. Callers pass more frames where the next step needs them: 40 after
        /// a bike button, 3 for result buttons, and 1 to tap again while the popup is still
        /// animating.
        /// </summary>
        static void Tap(string path, int frames = 2) {
            Assert.True(Commands.Tap(path), "nothing to tap at " + path);
            Commands.Frames(frames);
        }

        /// <summary>Scene 0 on the main menu, with the player's bits; an error would have the app quit.</summary>
        static void StartApp(int bits = 0) {
            // Scene 0 is the app's own scene. The 002 game's tests start other scenes through
            // Constants.
            Program.Start(0);
            Commands.Frames(2);
            App.purchases.bits.val = bits;
            Assert.Equal(Panel.MAIN_MENU, Shown());
        }

        static GameModerator Moderator { get { return GameModerator.GetInstance(); } }

        static ResultsScreenPanelManager Results() {
            return (ResultsScreenPanelManager)Object.FindObjectOfType(typeof(ResultsScreenPanelManager));
        }

        /// <summary>From the main menu, through the game selection and the bike selection (bike 0).</summary>
        static void ChooseMode(string modeButton) {
            Tap("[Panel] MainMenu/PlayButton");
            Tap("[Panel] GameSelection/" + modeButton);
            Tap("[Panel] BikeSelection/BikeButton0", 40);
        }

        /// <summary>Once the round runs, the other bikes (a win) or the player's (a loss) blow up; the
        /// results screen the round ends on.</summary>
        static Result PlayRound(bool win) {
            // Waits up to 300 frames for the round's moderator and its first player. The extra
            // frame after that lets the round finish starting before bikes are blown up.
            Assert.True(World.RunUntil(() => Moderator != null && Moderator.firstPlayerInfo != null, 300));
            Commands.Frames(1);
            BikeScript player = Moderator.firstPlayerInfo.bikeScript;
            // When win is true, every bike except the player's is blown up. When win is false,
            // only the player's bike is blown up. In both cases a single bike is compared with the
            // player.
            foreach (BikeScript bike in Object.FindObjectsOfType(typeof(BikeScript)))
                if ((bike == player) != win) bike.SendMessage("BlowUp", 1);
            // Waits up to 300 frames for the results manager to show any panel other than NONE,
            // and returns the panel it shows.
            Assert.True(World.RunUntil(() => Results().GetPanel() != Result.NONE, 300));
            return Results().GetPanel();
        }

        /// <summary>
        /// Looks up the named child under the results panel's object and returns the text of the
        /// first SpriteText beneath it. It throws if that child is missing.
        /// </summary>
        static string Shows(Result panel, string item) {
            return Results().FindPanelObject(panel).transform.Find(item).GetComponentInChildren<SpriteText>().Text;
        }

        static void TapResult(Result panel, string button) {
            // The button path goes through the panel object's own name, so callers name the panel
            // by its enum value and not by its object name.
            Tap("[Panel] GameHUD/Results/" + Results().FindPanelObject(panel).name + "/" + button, 3);
        }

        [Fact]
        public void AChallengeLevelIsPlayedRoundByRoundToItsResults() {
            // Set before the app starts, so the arena selection opens with levels up to this one
            // available.
            PlayerPrefs.SetInt("ChallengeLastUnlockedLevel", 2);
            File.Delete(Path.Combine(World.DataPath, "cHighscores.dat"));
            StartApp();
            ChooseMode("ChallengeButton");
            // Level4 is beyond what is unlocked, so the tap leaves the arena selection showing.
            // Level3 is playable and opens the game panel.
            Tap("[Panel] ArenaSelection/Level4");
            Assert.Equal(Panel.ARENA_SELECT, Shown());
            Tap("[Panel] ArenaSelection/Level3");
            Assert.Equal(Panel.GAME, Shown());
            // Level 3's first round: its arena, one AI of medium difficulty, its speed.
            Assert.True(World.RunUntil(() => Moderator != null && Moderator.firstPlayerInfo != null, 300));
            // The arena index is 17 % 5 = 2. Instantiated prefabs carry the "(Clone)" suffix in
            // their names.
            Assert.Equal(Prefabs.ArenaNames[17 % 5] + "(Clone)", Moderator.arena.name);
            Assert.Equal(AIPlayer.DifficultySetting.MEDIUM, ((AIPlayer)Object.FindObjectOfType(typeof(AIPlayer))).difficulty);
            Assert.Single(Object.FindObjectsOfType(typeof(AIPlayer)));
            // The expected speed is 55.5 × 0.8 = 44.4, compared to three decimal places.
            Assert.Equal(55.5f * 0.8f, BikeScript.bikeBaseMaximumSpeed, 3);

            Assert.Equal(Result.ROUND_LOSE_SCREEN, PlayRound(false));
            Assert.Equal("2 lives left", Shows(Result.ROUND_LOSE_SCREEN, "LivesText"));
            TapResult(Result.ROUND_LOSE_SCREEN, "MiddleButton");
            Assert.Equal(Result.ROUND_WIN_SCREEN, PlayRound(true));
            // StartApp set the bits to zero, so any bits here were paid for the round just won.
            Assert.True(App.purchases.bits.val > 0);
            TapResult(Result.ROUND_WIN_SCREEN, "MiddleButton");
            PlayRound(true);
            TapResult(Result.ROUND_WIN_SCREEN, "MiddleButton");
            Assert.Equal(Result.CHALLENGE_LEVELWIN_SCREEN, PlayRound(true));
            Assert.Equal("Next level", Shows(Result.CHALLENGE_LEVELWIN_SCREEN, "RightButton"));
            Assert.Equal(3, PlayerPrefs.GetInt("ChallengeLastUnlockedLevel"));
            Assert.True(AySingleton<ChHighscores>.instance.GetHighscoreForLevel(2) > 0);
            Assert.True(File.Exists(Path.Combine(World.DataPath, "cHighscores.dat")));

            // The next level has 3 lives: the third loss is game over, whose restart goes to the powerups.
            TapResult(Result.CHALLENGE_LEVELWIN_SCREEN, "RightButton");
            PlayRound(false);
            TapResult(Result.ROUND_LOSE_SCREEN, "MiddleButton");
            PlayRound(false);
            TapResult(Result.ROUND_LOSE_SCREEN, "MiddleButton");
            // The third loss on this level ends the game instead of offering another round.
            Assert.Equal(Result.GAME_OVER, PlayRound(false));
            Assert.Equal("main menu", Shows(Result.GAME_OVER, "LeftButton"));
            Assert.Equal("Restart", Shows(Result.GAME_OVER, "RightButton"));
            TapResult(Result.GAME_OVER, "RightButton");
            // After the restart, the mode stays on level 4, and the powerups store is shown before
            // play.
            Assert.Equal(Panel.BUY_POWERUPS, Shown());
            Assert.Equal(4, ((ChallengeGameMode)AySingleton<GameMode>.instance).progression.CurrentLevelNumber());
            // Escape is held for a single frame and then released. From the store it goes back to
            // the main menu, so no quit is requested.
            Input.SetKey(KeyCode.Escape, true); // back goes to the main menu
            Commands.Frames(1);
            Input.SetKey(KeyCode.Escape, false);
            Assert.Equal(Panel.MAIN_MENU, Shown());
            Assert.False(Application.quitRequested);
            // The level selection shows the best score of the level won.
            int best = AySingleton<ChHighscores>.instance.GetHighscoreForLevel(2);
            StartApp();
            ChooseMode("ChallengeButton");
            Assert.Contains("ArenaSelection/Level3/Label: icy beach\nbest " + best + "\n", Commands.Screen());
        }

        [Fact]
        public void ABonusRoundFollowsTheLevelThatEarnsItAndPaysItsCapsules() {
            // With only level 1 unlocked beforehand, Level2 is the furthest level that can be
            // chosen.
            PlayerPrefs.SetInt("ChallengeLastUnlockedLevel", 1);
            StartApp();
            ChooseMode("ChallengeButton");
            Tap("[Panel] ArenaSelection/Level2");
            for (int round = 0; round < 2; round++) {
                PlayRound(true);
                TapResult(Result.ROUND_WIN_SCREEN, "MiddleButton");
            }
            Assert.Equal(Result.CHALLENGE_LEVELWIN_SCREEN, PlayRound(true));
            Assert.Equal("bonus round\nearned", Shows(Result.CHALLENGE_LEVELWIN_SCREEN, "Title"));
            // The left button on a level-win screen that has earned a bonus starts the bonus
            // round.
            TapResult(Result.CHALLENGE_LEVELWIN_SCREEN, "LeftButton");

            // The bike rides over the capsules ahead of it, and the round ends when it has them all.
            int bits = App.purchases.bits.val;
            // No input is given during the bonus round. The bike rides straight on for up to 600
            // frames and collects the capsules in its way.
            Assert.True(World.RunUntil(() => Results().GetPanel() != Result.NONE, 600));
            Assert.Equal(5, Moderator.firstPlayerInfo.bikeScript.numCoinsCollected);
            // The bonus round's end is shown on the round-lose panel, with its own title.
            Assert.Equal("Bonus Round\nComplete", Shows(Result.ROUND_LOSE_SCREEN, "TopGraphicButton"));
            int earned = App.purchases.bits.val - bits;
            // The round paid at least one bit for each of the 5 capsules, and the lives text shows
            // the exact amount.
            Assert.True(earned >= 5);
            Assert.Equal(earned + " bits earned", Shows(Result.ROUND_LOSE_SCREEN, "LivesText"));
            TapResult(Result.ROUND_LOSE_SCREEN, "MiddleButton");
            Assert.True(World.RunUntil(() => Moderator != null && Moderator.firstPlayerInfo != null, 300));
            // After the bonus round, play goes on to the next level, number 3.
            Assert.Equal(3, ((ChallengeGameMode)AySingleton<GameMode>.instance).progression.CurrentLevelNumber());
            Assert.False(Application.quitRequested);
        }

        /// <summary>The tutorial's message shown, or null.</summary>
        static string Message() {
            // Returns null whenever the message box is not in the scene, for example between
            // steps.
            GameObject box = GameObject.Find("[Panel] GameHUD/TutorialMessageBox/Box");
            return box == null ? null : box.GetComponentInChildren<SpriteText>().Text;
        }

        [Fact]
        public void TheTutorialTeachesItsSixStepsAndALossOffersARetry() {
            StartApp();
            ChooseMode("ChallengeButton");
            Tap("[Panel] ArenaSelection/Level1");
            // Up to 300 frames are allowed for the round to load and show its first step.
            Assert.True(World.RunUntil(() => Message() == "Turn right", 300));
            // Each step shows its control only: a control not yet taught cannot be tapped.
            Assert.False(Commands.Tap("[Panel] GameHUD/Controls/LeftButton"));
            Tap("[Panel] GameHUD/Controls/RightButton");
            Assert.Equal("Turn left", Message());
            Tap("[Panel] GameHUD/Controls/LeftButton");
            Assert.Equal("Jump", Message());
            Tap("[Panel] GameHUD/Controls/JumpButton");
            Assert.Equal("Pick up a powerup\non the map", Message());
            // A powerup lies ahead of the bike; the next step shows a moment after it is picked up.
            Assert.True(World.RunUntil(() => Message() == "Press the button on\nthe bottom to use\nthe powerup", 600));
            Tap("[Panel] GameHUD/Controls/PowerupButton");
            Assert.Equal("Kill the other bike\nusing the bike wall\nor powerups", Message());
            Assert.Equal(Result.ROUND_WIN_SCREEN, PlayRound(true));
            Assert.Equal("Tutorial\nComplete", Shows(Result.ROUND_WIN_SCREEN, "TopGraphicButton"));
            TapResult(Result.ROUND_WIN_SCREEN, "MiddleButton");
            Assert.Equal(Panel.MAIN_MENU, Shown());

            ChooseMode("ChallengeButton");
            Tap("[Panel] ArenaSelection/Level1");
            // A tutorial loss has its own results panel, and its right button restarts the
            // tutorial.
            Assert.Equal(Result.TUTORIAL_LOSE_SCREEN, PlayRound(false));
            Assert.Equal("retry", Shows(Result.TUTORIAL_LOSE_SCREEN, "RightButton"));
            TapResult(Result.TUTORIAL_LOSE_SCREEN, "RightButton");
            Assert.True(World.RunUntil(() => Message() == "Turn right", 300));
            // A loss just after a pickup, before the next step's message shows, is a loss as well.
            foreach (string control in new[] { "RightButton", "LeftButton", "JumpButton" }) Tap("[Panel] GameHUD/Controls/" + control);
            // The bike is blown up as soon as a powerup is stored, before the delayed step message
            // has shown.
            Assert.True(World.RunUntil(() => Moderator.firstPlayerInfo.bikeScript.powerups.HasPowerUpStored(), 600));
            Assert.Equal(Result.TUTORIAL_LOSE_SCREEN, PlayRound(false));
            // Ninety more frames let that delayed step run out after the loss without making the
            // app quit.
            Commands.Frames(90);
            Assert.False(Application.quitRequested);
        }

        [Fact]
        public void QuickPlayIsOneGameOnThePlayersSettings() {
            PlayerPrefs.SetFloat("Speed", 3);
            // Cleared so the scene starts the way a first launch would.
            Loader.gameHasStarted = false;
            StartApp();
            ChooseMode("QuickPlayButton");
            Assert.Equal(Panel.GAME, Shown());
            Assert.True(World.RunUntil(() => Moderator != null && Moderator.firstPlayerInfo != null, 300));
            // Unlike a first load of the 002 game scene, the game does not bounce to the 002 menu.
            Commands.Frames(2);
            Assert.Equal(0, Application.loadedLevel);
            // With Speed saved as 3, the expected speed is 55.5 × 1.25 = 69.375.
            Assert.Equal(55.5f * 1.25f, BikeScript.bikeBaseMaximumSpeed, 3);
            Assert.Equal("Blue", Moderator.firstPlayerInfo.bikeScript.bikeName);
            // A powerup that fires missiles fires its seven from the bike, and they fly on.
            BikeScript bike = Moderator.firstPlayerInfo.bikeScript;
            // The powerup data is changed in place, so this triggered powerup fires missiles.
            PowerupData missiles = AySingleton<GameObjectFactory>.instance.GetDataFor(PowerupType.Brakes);
            missiles.fireMissile = true;
            bike.powerups.triggerPowerUp(missiles);
            // Counted with no frame in between, so the seven missiles exist as soon as
            // triggerPowerUp returns.
            Object[] fired = Object.FindObjectsOfType(typeof(MissileProjectile));
            Assert.Equal(7, fired.Length);
            Assert.All(fired, m => Assert.InRange(Vector3.Distance(((MissileProjectile)m).transform.position, bike.transform.position), 3, 6));
            Assert.Equal(Result.ROUND_WIN_SCREEN, PlayRound(true));
            TapResult(Result.ROUND_WIN_SCREEN, "MiddleButton");
            Assert.Equal(Panel.MAIN_MENU, Shown());
            // Returning to the main menu leaves no moderator behind.
            Assert.Null(Moderator);
            Assert.False(Application.quitRequested);
        }

        [Fact]
        public void SurvivalPlaysLevelsOfRoundsOnLivesAndKeepsTheLevelScores() {
            PlayerPrefs.DeleteKey("0LevelScore");
            StartApp();
            ChooseMode("SurvivalButton");
            Assert.Equal(Result.ROUND_WIN_SCREEN, PlayRound(true));
            // The HUD shows the enemy lives left after the first won round of the level.
            Assert.Contains("[Panel] GameHUD/SurvivalModeHUD/EnemyLives: 1", Commands.Screen());
            TapResult(Result.ROUND_WIN_SCREEN, "MiddleButton");
            // The next round of the level is fought against two AI bikes.
            Assert.True(World.RunUntil(() => Object.FindObjectsOfType(typeof(AIPlayer)).Length == 2, 300));
            Assert.Equal(Result.SURVIVAL_LEVELWIN_SCREEN, PlayRound(true));
            Assert.True(PlayerPrefs.GetInt("0LevelScore") > 0);
            TapResult(Result.SURVIVAL_LEVELWIN_SCREEN, "RightButton");
            Assert.Equal(Result.ROUND_LOSE_SCREEN, PlayRound(false));
            Assert.Equal("1 Life Left", Shows(Result.ROUND_LOSE_SCREEN, "LivesText"));
            TapResult(Result.ROUND_LOSE_SCREEN, "MiddleButton");
            // Once the last life is lost, the round-win panel is reused and titled "Game Over".
            Assert.Equal(Result.ROUND_WIN_SCREEN, PlayRound(false));
            Assert.Equal("Game Over", Shows(Result.ROUND_WIN_SCREEN, "TopGraphicButton"));
            TapResult(Result.ROUND_WIN_SCREEN, "MiddleButton");
            Assert.Equal(Panel.MAIN_MENU, Shown());
            // A new game starts from the menu; two wins of its last level win it, and keep its score.
            PlayerPrefs.DeleteKey("8HighScores");
            Tap("[Panel] MainMenu/PlayButton");
            Tap("[Panel] GameSelection/SurvivalButton");
            ((TelvetroGameMode)AySingleton<GameMode>.instance).progression.SetCurrentLevel(9);
            Tap("[Panel] BikeSelection/BikeButton0", 40);
            Assert.Equal(Result.ROUND_WIN_SCREEN, PlayRound(true));
            TapResult(Result.ROUND_WIN_SCREEN, "MiddleButton");
            Assert.Equal(Result.ROUND_WIN_SCREEN, PlayRound(true));
            Assert.Equal("Congratulations\nyou won", Shows(Result.ROUND_WIN_SCREEN, "TopGraphicButton"));
            Assert.True(PlayerPrefs.GetInt("8HighScores") > 0);
            TapResult(Result.ROUND_WIN_SCREEN, "MiddleButton");
            Assert.Equal(Panel.MAIN_MENU, Shown());
            Assert.False(Application.quitRequested);
        }

        [Fact]
        public void CoveringTheGameWithAPanelPausesItUntilItComesBack() {
            StartApp();
            ChooseMode("QuickPlayButton");
            Assert.True(World.RunUntil(() => Moderator != null && Moderator.firstPlayerInfo != null, 300));
            // Five frames let the bike get moving before the pause.
            Commands.Frames(5);
            Transform bike = Moderator.firstPlayerInfo.bikeScript.transform;
            // The time scale is saved so that its exact value can be compared after resuming,
            // because it is not assumed to be 1.
            float scale = Time.timeScale;
            Tap("[Panel] GameHUD/PauseButton");
            Assert.Equal(Panel.OPTIONS, Shown());
            Assert.Equal(0, Time.timeScale);
            Vector3 at = bike.position;
            Commands.Frames(10);
            // Ten frames at a time scale of zero leave the bike where it was.
            Assert.Equal(at, bike.position);
            // Escape closes the options panel. The game panel then puts back the saved time scale,
            // and one more frame moves the bike.
            Input.SetKey(KeyCode.Escape, true);
            Commands.Frames(1);
            Assert.Equal(Panel.GAME, Shown());
            Assert.Equal(scale, Time.timeScale);
            Commands.Frames(1);
            Assert.NotEqual(at, bike.position);
            Assert.False(Application.quitRequested);
        }

        [Fact]
        public void TheMusicPlaysOnItsSettingButNotWhileTheGameIsPaused() {
            PlayerPrefs.SetInt("Music", 1);
            StartApp();
            MusicPlayer music = (MusicPlayer)Object.FindObjectOfType(typeof(MusicPlayer));
            // A long track, so it is still playing when the checks below run.
            music.menuTrack.length = 100;
            Commands.Frames(1);
            Assert.True(music.audio.isPlaying);
            // Setting the pause flag directly stops the audio within two frames, and clearing it
            // starts the audio again.
            music.gamePaused = true;
            Commands.Frames(2);
            Assert.False(music.audio.isPlaying);
            music.gamePaused = false;
            Commands.Frames(2);
            Assert.True(music.audio.isPlaying);
        }

        [Fact]
        public void StartReadsTheSettingsMakesTheGuidOnceAndShowsTheMainMenu() {
            PlayerPrefs.SetFloat("Speed", 3);
            SelraLin.JSONClient.signedRequest = null;
            // Both files are deleted, so their contents after StartApp were written by this start.
            File.Delete(Path.Combine(World.DataPath, "GUID.dat"));
            File.Delete(Path.Combine(World.DataPath, "AnalyticsQueue.dat"));
            StartApp();
            string guid = File.ReadAllText(Path.Combine(World.DataPath, "GUID.dat"));
            Assert.Equal(3, App.gameSpeed);
            Assert.False(string.IsNullOrEmpty(SelraLin.JSONClient.signedRequest));
            Assert.Contains("\"LAUNCH\"", File.ReadAllText(Path.Combine(World.DataPath, "AnalyticsQueue.dat")));
            Assert.Contains("[Panel] MainMenu/BitsCount: 0", Commands.Screen());

            // A second start finds the GUID file and leaves its contents as they were.
            StartApp();
            Assert.Equal(guid, File.ReadAllText(Path.Combine(World.DataPath, "GUID.dat")));
            // Escape goes back a panel, and quits from the main menu.
            Tap("[Panel] MainMenu/PlayButton");
            // The first Escape goes back from the game selection to the main menu without
            // quitting. The second, on the main menu, asks the app to quit.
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
                // The button name is built from the mode: QuickPlayButton, ChallengeButton or
                // SurvivalButton.
                Tap("[Panel] GameSelection/" + (name == GameMode.Name.QUICK_PLAY ? "QuickPlay" : name == GameMode.Name.CHALLENGE ? "Challenge" : "Survival") + "Button");
                Assert.Equal(Panel.BIKE_SELECTION, Shown());
                Assert.Equal(name, AySingleton<GameMode>.instance.GetGameModeName());
                // The back button returns to the game selection for every mode, so the loop starts
                // each pass from the same panel.
                Tap("[Panel] BikeSelection/BackButton");
                Assert.Equal(Panel.GAME_SELECTION, Shown());
            }
            // The bike selection follows the mode chosen last: quick play goes straight to the game.
            Tap("[Panel] GameSelection/QuickPlayButton");
            Tap("[Panel] BikeSelection/BikeButton0", 40);
            Assert.Equal(Panel.GAME, Shown());
            // The argument is true, and the main menu is expected within 20 frames.
            App.GoBackToMainMenu(true);
            Assert.True(World.RunUntil(() => Shown() == Panel.MAIN_MENU, 20));
            Tap("[Panel] MainMenu/PlayButton");
            Tap("[Panel] GameSelection/BackButton");
            Assert.Equal(Panel.MAIN_MENU, Shown());
            // Backing out of the game selection clears the game mode singleton.
            Assert.Null(AySingleton<GameMode>.instance);
            Assert.False(Application.quitRequested);
        }

        [Fact]
        public void BikeSelectionBuysABikeWithBitsAndTakesAnOwnedOne() {
            // Deleted so that bike 2 is not owned from an earlier run.
            File.Delete(Path.Combine(World.DataPath, "purchases.dat"));
            StartApp();
            Tap("[Panel] MainMenu/PlayButton");
            Tap("[Panel] GameSelection/QuickPlayButton");
            int cost = LSPrices.GetBikeCost(2);
            // One bit short of the price, so the buy is refused.
            App.purchases.bits.val = cost - 1;
            // Too few bits: the bits store is offered instead.
            Tap("[Panel] BikeSelection/BikeButton2");
            Assert.Contains("not have enough bits", Commands.Screen());
            // Shown again while it shrinks, the popup grows back to full size.
            Tap("[Panel] BikeSelection/Popup/CancelButton", 1);
            Tap("[Panel] BikeSelection/BikeButton2", 30);
            Assert.Equal(Vector3.one, GameObject.Find("[Panel] BikeSelection/Popup").transform.localScale);
            Tap("[Panel] BikeSelection/Popup/OkButton");
            Assert.Equal(Panel.PURCHASE_BITS, Shown());
            // Opening the bits store does not change the bit count.
            Assert.Equal(cost - 1, App.purchases.bits.val);
            App.PopGUIPanel();
            Commands.Frames(1);

            App.purchases.bits.val = cost + 100;
            ((BikeSelectionPhase)Object.FindObjectOfType(typeof(BikeSelectionPhase))).buyBitsButtons[3] = null; // a bike sold without a button
            Tap("[Panel] BikeSelection/BikeButton2");
            Tap("[Panel] BikeSelection/Popup/OkButton");
            Assert.True(App.purchases.IsBikePurchased(2));
            // The price is cost, and cost + 100 − cost leaves 100 bits.
            Assert.Equal(100, App.purchases.bits.val);
            Assert.False(Application.quitRequested);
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
            // The main-menu button leaves only the main menu on the panel stack, not the credits
            // screen underneath it.
            Assert.Equal(1, App.PanelStackCount());
        }
    }
}
