// The rules the 002 game's rounds rest on: tournament lives and unlocks, the winner, powerup slots,
// a crash on a wall hit. A bike is put out as the game does it, by its BlowUp.
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests {
    public class GameRules002Tests : IDisposable {
        /// <summary>Leaves no game running (nor its time scale) to the tests that follow.</summary>
        public void Dispose() { Engine.Reset(); }

        static void BlowUp(BikeScript bike) { bike.SendMessage("BlowUp", 1); }

        static BikeScript[] AIs() { return Game002.Bikes().Where(b => b != Game002.Human()).ToArray(); }

        [Fact]
        public void ATournamentWinAdvancesALossCostsALifeAndTheLastEndsTheRun() {
            Game002.Menu();
            PlayerPrefs.SetInt("AttemptsLeft", 3);
            PlayerPrefs.SetInt("CurrentLevel", 1);
            PlayerPrefs.SetFloat("SessionScore", 250);
            PlayerPrefs.DeleteKey("DeathmatchHighscore");
            PlayerPrefs.DeleteKey("Unlocked1");
            Game002.Play(1, 3, 0, 1);
            BikeScript human = Game002.Human();
            PowerupData[] data = human.powerups.powerupData;
            human.powerups.holdingPowerups[0] = data[(int)PowerupType.Ghost];
            human.powerups.holdingPowerups[1] = data[(int)PowerupType.Brakes];
            // The player outrides all three: each crash scores, the next level is unlocked, the score
            // banked and the powerups held carried over.
            foreach (BikeScript ai in AIs()) BlowUp(ai);
            Commands.Frames(2);
            Assert.Equal(new[] { 2, 1, 1, 3 }, new[] { "CurrentLevel", "Unlocked1", "LastDeathMatchArena", "AttemptsLeft" }.Select(k => PlayerPrefs.GetInt(k)));
            Assert.Equal(550f, PlayerPrefs.GetFloat("SessionScore"));
            Assert.Equal(550f, PlayerPrefs.GetFloat("DeathmatchHighscore"));
            Assert.Equal("34", PlayerPrefs.GetString("DeathMatchInventory"));
            Game002.Click("Next Level");
            Assert.Equal(Constants.ArenaScene, Application.loadedLevel);
            Assert.True(Game002.Until(() => Application.loadedLevel == Constants.GameScene, 120));
            Commands.Frames(1);
            Assert.Equal(new[] { PowerupType.Ghost, PowerupType.Brakes }, Game002.Human().powerups.holdingPowerups.Take(2).Select(p => p.ptype));

            // With no attempt left, a loss ends the run.
            PlayerPrefs.SetInt("AttemptsLeft", 0);
            Game002.Play(1, 3, 1, 1);
            BlowUp(Game002.Human());
            Commands.Frames(2);
            Assert.Equal(-1, PlayerPrefs.GetInt("AttemptsLeft"));
            Assert.False(Game002.Drawn("Menu"));
            Assert.True(Game002.Until(() => Game002.Drawn("Main Menu"), 200));
            Game002.Click("Main Menu");
            Assert.Equal(Constants.MenuScene, Application.loadedLevel);
            Assert.False(Game002.Drawn("Continue"));

            // Winning the last level ends the run as well.
            PlayerPrefs.SetInt("AttemptsLeft", 2);
            PlayerPrefs.SetInt("CurrentLevel", 5);
            Game002.Play(1, 3, 4, 1);
            foreach (BikeScript ai in AIs()) BlowUp(ai);
            Commands.Frames(2);
            Assert.Equal(new[] { 0, -1 }, new[] { "CurrentLevel", "AttemptsLeft" }.Select(k => PlayerPrefs.GetInt(k)));
            Assert.True(Game002.Until(() => Game002.Drawn("You Win"), 200));
            Assert.True(Game002.Drawn("winTexture") && !Game002.Drawn("looseTexture"));
        }

        [Fact]
        public void TheLastBikeRidingWins() {
            Game002.Menu();
            Game002.Play(1, 3, 0);
            BikeScript[] ais = AIs();
            BlowUp(ais[0]);
            BlowUp(Game002.Human());
            BlowUp(ais[1]);
            Commands.Frames(2);
            Assert.True(Game002.Moderator().gameOver);
            Assert.False(Game002.Moderator().humanWon);
            Assert.True(Game002.Drawn("looseTexture") && Game002.Drawn("Restart"));

            Game002.Play(1, 3, 0);
            foreach (BikeScript ai in AIs()) BlowUp(ai);
            Commands.Frames(2);
            Assert.True(Game002.Moderator().humanWon);
            Assert.True(Game002.Drawn("winTexture"));

            // Of two players, the one left riding wins.
            Game002.Play(2, 0, 0);
            BlowUp(Game002.Human());
            Commands.Frames(2);
            Assert.True(Game002.Moderator().humanWon);
            Assert.True(Game002.Drawn("winTexture"));
        }

        [Fact]
        public void APickupTakesTheFirstFreeSlotAndEachTypeDoesItsPart() {
            Game002.Menu();
            PlayerPrefs.SetInt("AttemptsLeft", 2);
            Game002.Play(1, 1, 0);
            BikeScript human = Game002.Human(), ai = AIs()[0];
            PowerupData[] data = human.powerups.powerupData;
            UsesPowerups slots = human.powerups;
            Assert.Equal(Constants.PowerupInventorySize, slots.holdingPowerups.Length);
            // A pickup is kept in the first free slot (and, in these scenes, used at once as well).
            slots.acceptPowerUp(data[(int)PowerupType.Brakes]);
            Assert.Equal(PowerupType.Brakes, slots.holdingPowerups[0].ptype);
            Assert.Equal(PowerupType.Brakes, slots.currentPowerup.ptype);
            for (int i = 1; i < slots.holdingPowerups.Length; i++) slots.acceptPowerUp(data[i % 6]);
            Assert.All(slots.holdingPowerups, p => Assert.NotNull(p));
            // With every slot full a pickup is not kept.
            PowerupType[] held = slots.holdingPowerups.Select(p => p.ptype).ToArray();
            slots.acceptPowerUp(data[(int)PowerupType.Acceleration]);
            Assert.Equal(held, slots.holdingPowerups.Select(p => p.ptype));
            // Using a slot empties it, and the rest of the powerup still running goes back into it.
            PowerupType running = slots.currentPowerup.ptype;
            slots.triggerPowerUp(2);
            Assert.Equal(running, slots.holdingPowerups[2].ptype);
            Assert.Equal(held[2], slots.currentPowerup.ptype);

            // An extra life is a tournament attempt for a player, nothing for an AI bike, and no slot.
            ai.powerups.acceptPowerUp(data[(int)PowerupType.OneUp]);
            Assert.Equal(2, PlayerPrefs.GetInt("AttemptsLeft"));
            slots.acceptPowerUp(data[(int)PowerupType.OneUp]);
            Assert.Equal(3, PlayerPrefs.GetInt("AttemptsLeft"));
            Assert.DoesNotContain(slots.holdingPowerups, p => p != null && p.ptype == PowerupType.OneUp);

            // Bullet time slows the game down; acceleration pushes a bike on, brakes hold it back.
            Game002.Play(2, 0, 0);
            data = Game002.Human().powerups.powerupData;
            Game002.Human().powerups.triggerPowerUp(data[(int)PowerupType.BulletTime]);
            Commands.Frames(1);
            Assert.Equal(0.5f, Time.timeScale);
            Game002.Play(2, 0, 0);
            BikeScript first = Game002.Human(), second = Game002.Bike("Green");
            data = first.powerups.powerupData;
            first.powerups.triggerPowerUp(data[(int)PowerupType.Acceleration]);
            second.powerups.triggerPowerUp(data[(int)PowerupType.Brakes]);
            Commands.Frames(1);
            Assert.True(first.AccelerationOutput() > BikeScript.bikeBaseAcceleration + 10);
            Assert.True(second.AccelerationOutput() < 0);
        }

        /// <summary>Turns the first player right three times, back across its own first wall.</summary>
        static BikeScript RideBackAcrossItsWall(bool juggernaut) {
            Game002.Play(2, 0, 0);
            BikeScript bike = Game002.Human();
            Assert.True(Game002.Until(() => bike.transform.position.z > -20, 300));
            Game002.Press("P1Right");
            Assert.True(Game002.Until(() => bike.transform.position.x > -14, 100));
            Game002.Press("P1Right");
            Assert.True(Game002.Until(() => bike.transform.position.z < -36, 100));
            if (juggernaut) bike.powerups.triggerPowerUp(bike.powerups.powerupData[(int)PowerupType.Juggernaut]);
            Game002.Press("P1Right");
            Assert.True(Game002.Until(() => bike.transform.position.x < -22 || !bike.IsAlive(), 100));
            return bike;
        }

        [Fact]
        public void ABikeThatHitsAWallCrashesUnlessItIsAJuggernaut() {
            Game002.Menu();
            BikeScript bike = RideBackAcrossItsWall(false);
            Assert.False(bike.IsAlive());
            Assert.InRange(bike.transform.position.x, -20, -18);
            Assert.NotNull(GameObject.Find("Explosion(Clone)"));
            Assert.True(bike.CurrentWallScript().IsFading());
            Assert.True(Game002.Bike("Green").IsAlive());

            // A juggernaut breaks through.
            bike = RideBackAcrossItsWall(true);
            Assert.True(bike.IsAlive());
            Assert.NotNull(GameObject.Find("FireTrail(Clone)"));
            // And back across the far piece that cut left, which is cut in turn.
            Game002.Press("P1Right");
            Assert.True(Game002.Until(() => bike.transform.position.z > -27, 100));
            Game002.Press("P1Right");
            Assert.True(Game002.Until(() => bike.transform.position.x > -17, 100));
            Assert.Equal(2, Game002.Walls(bike).Count(w => w.name == "foo"));
        }

        static GameObject Bar(Vector3 at, float height, int layer) {
            return Prefabs.Block("Bar", null, at, new Vector3(10, height, 1), "Untagged", layer, false, true);
        }

        [Fact]
        public void ABikeSensesTheNearestObstacleAheadAndTheOtherBikes() {
            Game002.Menu();
            Game002.Play(2, 0, 4);
            BikeScript first = Game002.Human(), second = Game002.Bike("Green");
            ObstacleDetector sense = first.obstacleDetector;
            CameraScript cam = ((CameraScript[])UnityEngine.Object.FindObjectsOfType(typeof(CameraScript))).First(c => c.target == first.gameObject);
            // The other bike is the nearest; on the way to the open side nothing lies ahead, and the
            // camera looks at the bike itself.
            Assert.InRange(sense.NearestPlayerDistance(), 50, 120);
            Assert.Null(sense.FrontObstacleRaycastHit().collider);
            Assert.True((cam.WhereToLookAt() - first.RotationFixedPoint()).magnitude < 0.01f);
            // A kerb ahead is seen by the floor ray alone, a bar over the floor by the rays above it.
            float z = first.transform.position.z;
            GameObject kerb = Bar(new Vector3(-20, 0.25f, z + 30), 0.5f, 0);
            Commands.Frames(1);
            Assert.InRange(sense.FrontObstacleDistance(), 20, 30);
            GameObject bar = Bar(new Vector3(-20, 2, z + 20), 2.6f, 0);
            Commands.Frames(1);
            UnityEngine.Object.Destroy(kerb);
            for (int i = 0; i < 2; i++) {
                Commands.Frames(1);
                Assert.InRange(sense.FrontObstacleDistance(), 10, 20);
            }
            UnityEngine.Object.Destroy(bar);
            kerb = Bar(new Vector3(-20, 0.25f, z + 30), 0.5f, 0);
            Commands.Frames(3);
            Assert.InRange(sense.FrontObstacleDistance(), 15, 30);
            UnityEngine.Object.Destroy(kerb);

            // A ghost sees no wall; what lies ahead of it keeps being measured while the bar is tracked.
            sense = second.obstacleDetector;
            second.powerups.triggerPowerUp(second.powerups.powerupData[(int)PowerupType.Ghost]);
            z = second.transform.position.z;
            Bar(new Vector3(20, 2, z - 15), 2.6f, 8);
            Bar(new Vector3(20, 2, z - 30), 2.6f, 0);
            Commands.Frames(10);
            Assert.InRange(sense.FrontObstacleDistance(), 20, 30);
            Assert.Equal(second.BikeFrontFloor().z + 60, sense.FrontArenaBoundsDistance(), 1);
            // Riding along the open side, with no wall beside it, earns no wall bonus.
            Assert.True(Game002.Until(() => first.transform.position.z > -20, 300));
            Game002.Press("P1Right");
            Commands.Frames(1);
            Assert.Equal(BikeScript.bikeBaseAcceleration - first.Drag() * first.speed * first.speed, first.AccelerationOutput(), 3);
        }
    }
}
