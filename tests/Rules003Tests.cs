// The rules the 003 app's jobs rest on: level progressions' outcomes, lives and unlocks, round
// scores, and the app's panel stack.
using Host;
using UnityEngine;
using Xunit;
using Outcome = LevelProgression.Outcome;
using Panel = MasterPanelManager.Panel;

namespace Tests {
    /// <summary>
    /// Each test here sets its own starting state: the progression tests call Singletons, and the
    /// panel test starts scene 0. PlayerPrefs keys such as ChallengeLastUnlockedLevel are deleted
    /// or overwritten before they are asserted.
    /// </summary>
    public class Rules003Tests {
        /// <summary>A fresh world with the main scene's singletons that the progressions read.</summary>
        internal static void Singletons(float timeOfMatch) {
            // The reset comes first, so the singletons added next belong to a fresh world and not
            // to one left by an earlier test.
            Engine.Reset();
            new GameObject("ChHighscores").AddComponent<ChHighscores>();
            new GameObject("LSApplication").AddComponent<LSApplication>();
            new GameObject("LSAnalytics").AddComponent<LSAnalytics>();
            // The match time set here is the unit behind the challenge test's gameTime: with 12
            // passed in, that test expects 24.
            new GameObject("Moderator").AddComponent<GameModerator>().timeOfMatch = timeOfMatch;
        }

        [Fact]
        public void ChallengeRoundsSpendLivesAndAWonLevelUnlocksTheNextAndABonusRound() {
            Singletons(12);
            AySingleton<LSAnalytics>.instance.ExtraLifePurchased(); // counted with no level begun
            // With the key deleted, a new challenge progression reports arena 1 as the last one
            // unlocked.
            PlayerPrefs.DeleteKey("ChallengeLastUnlockedLevel");
            ChallengeLevelProgression challenge = new ChallengeLevelProgression();
            Assert.Equal(1, challenge.GetLastUnlockedArenaIndex());
            challenge.SetCurrentLevel(2);
            Assert.Equal(5, challenge.NumOfLives());
            // Each outcome is calculated before ProcessOutcome applies it. The one loss in won[]
            // costs one of level 2's 5 lives and leaves 4, and the third win ends the level.
            Outcome[] outcomes = new Outcome[4];
            bool[] won = { true, false, true, true };
            for (int i = 0; i < 4; i++) {
                outcomes[i] = challenge.CalculateOutcome(won[i]);
                challenge.ProcessOutcome(won[i], outcomes[i]);
            }
            Assert.Equal(new[] { Outcome.ROUND_WON, Outcome.ROUND_LOST, Outcome.ROUND_WON, Outcome.LEVEL_WON }, outcomes);
            Assert.Equal(4, challenge.NumOfLives());
            Assert.Equal(24, challenge.gameTime);
            // Winning level 2 stores 2 as the last unlocked level, up from the default of 1.
            Assert.Equal(2, PlayerPrefs.GetInt("ChallengeLastUnlockedLevel"));
            Assert.True(challenge.BonusRoundEarned(Outcome.LEVEL_WON));
            // The same won level earns the bonus round only once: the second call returns false.
            Assert.False(challenge.BonusRoundEarned(Outcome.LEVEL_WON));

            // Level 3 has 3 lives: the third loss ends the game; the last level's last round wins it.
            challenge.SetCurrentLevel(3);
            // ProcessOutcome never runs between these three calls, yet the third gives GAME_LOST,
            // so CalculateOutcome itself counts the losses against level 3's lives.
            Assert.Equal(Outcome.ROUND_LOST, challenge.CalculateOutcome(false));
            Assert.Equal(Outcome.ROUND_LOST, challenge.CalculateOutcome(false));
            Assert.Equal(Outcome.GAME_LOST, challenge.CalculateOutcome(false));
            // Two processed wins on level 9 put it one round from the end, so the next win
            // calculates as GAME_WON rather than LEVEL_WON.
            challenge.SetCurrentLevel(9);
            challenge.ProcessOutcome(true, Outcome.ROUND_WON);
            challenge.ProcessOutcome(true, Outcome.ROUND_WON);
            Assert.Equal(Outcome.GAME_WON, challenge.CalculateOutcome(true));
            // A new progression reads the unlock back.
            Assert.Equal(2, new ChallengeLevelProgression().GetLastUnlockedArenaIndex());
        }

        [Fact]
        public void SurvivalWinsTwoRoundsOfALevelOrLosesOnTheLivesLeft() {
            Singletons(10);
            // The HUD's two texts are set because the loop reads the lives from them, as
            // player/enemy.
            SurvivalModeHUD hud = new GameObject("SurvivalModeHUD").AddComponent<SurvivalModeHUD>();
            hud.playerLivesText = new GameObject("PlayerLives").AddComponent<SpriteText>();
            hud.enemyLivesText = new GameObject("EnemyLives").AddComponent<SpriteText>();
            SurvivalLevelProgression survival = new SurvivalLevelProgression();
            RoundScore score = RoundScore.BuildScore(18.4f, 1.5f, true, 2);
            survival.ProcessNewScore(Outcome.ROUND_WON, score, 0);
            bool[] won = { true, false, true, false, false };
            Outcome[] outcomes = new Outcome[won.Length];
            string[] lives = new string[won.Length];
            for (int i = 0; i < won.Length; i++) {
                outcomes[i] = survival.CalculateOutcome(won[i]);
                // The lives are read after CalculateOutcome and before ProcessOutcome. Traced: a
                // win gives 2/1, a loss 1/1, and a win 1/0, which wins the level. The next level
                // starts at 1/2, and the last loss gives 0/2 and GAME_LOST.
                lives[i] = hud.playerLivesText.Text + "/" + hud.enemyLivesText.Text;
                survival.ProcessOutcome(won[i], outcomes[i]);
            }
            Assert.Equal(new[] { Outcome.ROUND_WON, Outcome.ROUND_LOST, Outcome.LEVEL_WON, Outcome.ROUND_LOST, Outcome.GAME_LOST }, outcomes);
            Assert.Equal(new[] { "2/1", "1/1", "1/0", "1/2", "0/2" }, lives);
            // After GAME_LOST, level and round are back at 1.
            Assert.Equal(1, survival.CurrentLevelNumber());
            Assert.Equal(1, survival.CurrentRoundNumber());
            // The next run's level score is its own.
            survival.ProcessNewScore(Outcome.LEVEL_WON, score, 0);
            // The key holds a single score's total, not the sum of both ProcessNewScore calls.
            Assert.Equal(score.CalculateTotal(), PlayerPrefs.GetInt("0LevelScore"));
        }

        [Fact]
        public void RoundScoresAddTimeVictoryKillsLivesAndPickups() {
            RoundScore round = RoundScore.BuildScore(18.4f, 1.5f, true, 2);
            round.bitsPickupsEarned = 1;
            // Pickups are worth 1000 each here and in the bonus round below, where 3 give 3000.
            // The round totals 20100.
            Assert.Equal(3600 + 2000 + 7500 + 6000 + 1000, round.CalculateTotal());
            // 18.4 seconds is stored as 18.
            Assert.Equal(18, round.timeSeconds);
            // A lost round at 31 seconds scores nothing.
            Assert.Equal(0, RoundScore.BuildScore(31, 0, false).CalculateTotal());
            RoundScore bonus = RoundScore.BuildBonusScore(27.4f);
            bonus.bitsPickupsEarned = 3;
            Assert.Equal(900 + 3000, bonus.CalculateTotal());
            LevelScore level = new LevelScore();
            level.AddRound(round);
            level.AddRound(bonus);
            // 20100 from the round plus 3900 from the bonus gives 24000.
            Assert.Equal(24000, level.CalculateTotalScore());
        }

        [Fact]
        public void ThePanelStackGoesBackThePanelsPushed() {
            Program.Start(0);
            // Two frames run so that the scene's LSApplication and MasterPanelManager exist before
            // they are looked up.
            Commands.Frames(2);
            LSApplication app = AySingleton<LSApplication>.instance;
            MasterPanelManager panels = (MasterPanelManager)Object.FindObjectOfType(typeof(MasterPanelManager));
            foreach (Panel panel in new[] { Panel.GAME_SELECTION, Panel.BIKE_SELECTION, Panel.STORE, Panel.OPTIONS, Panel.INFO, Panel.CREDITS })
                app.PushGUIPanel(panel);
            // The six pushed panels sit on top of the main menu, which makes 7.
            Assert.Equal(7, app.PanelStackCount());
            Assert.Equal(Panel.CREDITS, panels.GetPanel());
            Assert.True(panels.FindPanelObject(Panel.CREDITS).active);
            Assert.False(panels.FindPanelObject(Panel.MAIN_MENU).active);
            app.PopGUIPanel();
            Assert.Equal(Panel.INFO, panels.GetPanel());
            app.GoBackToGUIPanel(Panel.BIKE_SELECTION);
            // Going back keeps MAIN_MENU, GAME_SELECTION and BIKE_SELECTION, which makes 3.
            Assert.Equal(3, app.PanelStackCount());
            Assert.Equal(Panel.BIKE_SELECTION, panels.GetPanel());
            app.GoBackToMainMenu();
            Assert.Equal(1, app.PanelStackCount());
            Assert.Equal(Panel.MAIN_MENU, panels.GetPanel());
        }
    }
}
