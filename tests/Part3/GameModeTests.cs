// 003's game modes: each mode the game selection screen builds plays on its own level progression.
using System;
using UnityEngine;
using Xunit;

namespace Tests {
    public class GameModeTests {
        [Theory]
        [InlineData(GameMode.Name.CHALLENGE, typeof(ChallengeLevelProgression))]
        [InlineData(GameMode.Name.SURVIVAL, typeof(SurvivalLevelProgression))]
        [InlineData(GameMode.Name.QUICK_PLAY, typeof(QuickPlayLevelProgression))]
        public void BuildGameModeGivesEachModeItsProgression(GameMode.Name name, Type progression) {
            Engine.Reset();
            // The main scene's singletons that the progressions read.
            new GameObject("ChHighscores").AddComponent<ChHighscores>();
            new GameObject("LSApplication").AddComponent<LSApplication>();
            new GameObject("LSAnalytics").AddComponent<LSAnalytics>();
            // A mode chosen before is replaced.
            GameMode.BuildGameMode(GameMode.Name.QUICK_PLAY);

            GameMode.BuildGameMode(name);

            TelvetroGameMode mode = AySingleton<GameMode>.instance as TelvetroGameMode;
            Assert.Equal(name, mode.GetGameModeName());
            Assert.IsType(progression, mode.progression);
            Assert.Equal(name == GameMode.Name.CHALLENGE, mode is ChallengeGameMode);
        }
    }
}
