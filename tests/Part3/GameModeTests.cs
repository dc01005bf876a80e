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
            Rules003Tests.Singletons(0);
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
