// The 002 game's jobs, each played from its start through the host's scenes and input, then the
// rules they rest on.
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests {
    public class Jobs002Tests : IDisposable {
        /// <summary>Leaves no game running (nor its time scale) to the tests that follow.</summary>
        public void Dispose() { Engine.Reset(); }

        [Fact]
        public void MainMenuKeepsItsSettingsAndOpensEachScreen() {
            Game002.Menu();
            // A saved speed out of range is put back to the middle one.
            PlayerPrefs.SetFloat("Speed", 9);
            Game002.Menu();
            Assert.Equal(2f, PlayerPrefs.GetFloat("Speed"));
            Game002.Click("Speed5");
            Assert.Equal(4f, PlayerPrefs.GetFloat("Speed"));

            Game002.Click("Settings");
            PlayerPrefs.SetInt("PowerupsEnabled", 1);
            PlayerPrefs.SetInt("SpawnRandoms", 0);
            Game002.Click("Sound");
            Game002.Click("Powerups");
            Game002.Click("Randoms");
            Assert.Equal(new[] { 0, 0, 0, 0, 1 }, new[] { "Sounds", "Music", "Screams", "PowerupsEnabled", "SpawnRandoms" }.Select(k => PlayerPrefs.GetInt(k)));
            Game002.Click("Done");
            Game002.Click("Credits");
            Assert.Contains(GUI.LastFrame, d => d.kind == "Box" && d.text.StartsWith("Produced by"));
            Game002.Click("Done");

            Game002.Click("How To Play");
            Assert.NotNull(GameObject.Find("Help Introduction"));
            Game002.Click("rightTexture");
            Assert.Null(GameObject.Find("Help Introduction"));
            Assert.NotNull(GameObject.Find("Help Controls"));
            Game002.Click("Game modes");
            Assert.NotNull(GameObject.Find("Help Game modes"));
            Game002.Click("Done");
            Assert.Null(GameObject.Find("Help Game modes"));

            Game002.Click("Online");
            Assert.Equal(Constants.OnlineMenu, Application.loadedLevel);
            Game002.Menu();
            Game002.Click("One Player");
            Assert.Equal(Constants.BikeScene, Application.loadedLevel);
            Assert.Equal(1, PlayerPrefs.GetInt("Humans"));
            Assert.Equal(0, PlayerPrefs.GetInt("DeathMatch"));
        }

        [Fact]
        public void BikeSelectionTakesColourAndJumpSpeed() {
            Game002.Menu();
            Game002.Click("One Player");
            Game002.Click("Menu");
            Assert.Equal(Constants.MenuScene, Application.loadedLevel);
            Game002.Click("One Player");
            Game002.Click("Green");
            Assert.Equal("Green", PlayerPrefs.GetString("FirstPlayerColor"));
            // A swipe to the left over the bike steps to the next colour.
            Game002.Swipe(300, 100);
            Assert.Equal("Yellow", PlayerPrefs.GetString("FirstPlayerColor"));
            Assert.Equal(3, PlayerPrefs.GetInt("AIs"));
            GameObject preview = GameObject.Find("Bike 1");
            Assert.Equal(new Color(1, 1, 0), preview.transform.Find("Light_Wheel_Main_Body_GEO").renderer.material.color);
            Game002.Click("Jump3");
            Assert.Equal(3, PlayerPrefs.GetInt("FirstPlayerJump"));
            Assert.True(preview.transform.position.y > 0);
            Game002.Click("Next");
            Assert.Equal(Constants.ArenaScene, Application.loadedLevel);
        }

        [Fact]
        public void ArenaSelectionRefusesALockedArena() {
            Game002.Menu();
            PlayerPrefs.SetInt("DeathMatch", 0);
            PlayerPrefs.SetInt("LastArena", 0);
            PlayerPrefs.DeleteKey("Unlocked1");
            Game002.Load(Constants.ArenaScene);
            Assert.True(Game002.Drawn("Level 1: Grid") && Game002.Drawn("Play"));
            Game002.Click("toggleOff");
            Assert.True(Game002.Drawn("This level has not yet been unlocked"));
            Assert.False(Game002.Drawn("Play"));
            Game002.Swipe(300, 100);
            Assert.True(Game002.Drawn("Level 1: Grid") && Game002.Drawn("Play"));
            Game002.Click("Back");
            Assert.Equal(Constants.BikeScene, Application.loadedLevel);

            PlayerPrefs.SetInt("LastArena", 0);
            Game002.Load(Constants.ArenaScene);
            Game002.Click("Play");
            Commands.Frames(1);
            Assert.Equal(Constants.GameScene, Application.loadedLevel);

            // A tournament shows its level and starts it by itself.
            Game002.Menu();
            PlayerPrefs.SetInt("DeathMatch", 1);
            PlayerPrefs.SetInt("CurrentLevel", 2);
            Game002.Load(Constants.ArenaScene);
            Assert.True(Game002.Drawn("Level 2: Lava Pits"));
            Assert.False(Game002.Drawn("Back"));
            Assert.True(Game002.Until(() => Application.loadedLevel == Constants.GameScene, 120));
        }

        [Fact]
        public void ARoundIsRiddenUntilTheHumanCrashes() {
            Game002.Menu();
            // A jump speed never saved (a start at the game scene) is the default one.
            PlayerPrefs.DeleteKey("JumpSpeed");
            Game002.Play(1, 3, 0);
            BikeScript human = Game002.Human();
            BikeScript[] ais = Game002.Bikes().Where(b => b != human).ToArray();
            Assert.Equal(3, ais.Length);
            Assert.All(ais, b => Assert.Equal(27.2f, b.JumpingSpeed()));
            Assert.All(ais, b => Assert.True(b.GetComponent<AIPlayer>() != null ^ b.GetComponent<AIPlayer3>() != null));
            Quaternion[] headings = ais.Select(b => b.transform.rotation).ToArray();
            Assert.Equal(0.35f, Time.timeScale);
            // Out in the open, no bike's side rays see a wall beside it (nor the bike's own box).
            Commands.Frames(1);
            Assert.All(ais, b => Assert.Equal(human.AccelerationOutput(), b.AccelerationOutput(), 3));
            Assert.True(Game002.Until(() => Time.timeScale == 1, 150));
            Assert.True(human.speed > 0);

            Game002.Press("P1Left");
            Assert.Equal(Vector3.left, Vector3Round(human.BikeForwardDirection()));
            Assert.Equal(2, Game002.Walls(human).Length);
            Game002.Nudge("P1Jump");
            Commands.Frames(2);
            Assert.True(human.jumping && human.transform.position.y > Prefabs.RidingHeight);

            Game002.Press("Pause");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Game002.Drawn("Resume") && Game002.Drawn("Menu") && Game002.Drawn("Restart"));
            Game002.Click("Resume");
            Assert.True(Time.timeScale > 0);

            // Turned left, the bike runs into the arena's west wall (or a wall laid across its way).
            Assert.True(Game002.Until(() => !human.IsAlive(), 400));
            Assert.NotNull(GameObject.Find("Explosion(Clone)"));
            Commands.Frames(2);
            Assert.True(Game002.Drawn("looseTexture") && Game002.Drawn("Menu"));
            Commands.Frames(150);
            // The AI bikes see what is ahead and turn away.
            Assert.Contains(ais, b => b.transform.rotation != headings[Array.IndexOf(ais, b)]);
            Game002.Click("Menu");
            Assert.Equal(Constants.MenuScene, Application.loadedLevel);
        }

        static Vector3 Vector3Round(Vector3 v) { return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)); }

        [Fact]
        public void PowerupsArePickedUpHeldAndUsed() {
            // An AI bike that holds a jump uses it when its senses say so: on the next frame.
            Game002.Menu();
            float oldAI = Constants.OldAISpawnProbability;
            Constants.OldAISpawnProbability = 0;
            try {
                Game002.Play(1, 1, 0);
            } finally {
                Constants.OldAISpawnProbability = oldAI;
            }
            BikeScript ai = Game002.Bikes().Single(b => b.GetComponent<AIPlayer3>() != null);
            ai.powerups.holdingPowerups[0] = ai.powerups.powerupData[(int)PowerupType.Jump];
            Commands.Frames(1);
            Assert.Null(ai.powerups.holdingPowerups[0]);
            Assert.Equal(PowerupType.Jump, ai.powerups.currentPowerup.ptype);
            Assert.True(ai.jumping);
            // Landed, it jumps a repelling beacon close ahead.
            Assert.True(Game002.Until(() => !ai.jumping, 200));
            GameObject beacon = Prefabs.Block("Beacon", null, ai.transform.position + ai.BikeForwardDirection() * 8, new Vector3(10, 3, 1), "Untagged", 0, false, true);
            beacon.AddComponent<Beacon>().repelsAI = true;
            Assert.True(Game002.Until(() => ai.jumping, 3));

            Game002.Play(2, 0, 0, powerups: true);
            Assert.True(Game002.Until(() => GameObject.FindGameObjectsWithTag("Powerup").Length > 0, 300));
            PowerupFactory factory = (PowerupFactory)UnityEngine.Object.FindObjectOfType(typeof(PowerupFactory));
            factory.powerupsEnabled = false;
            // A ghost powerup in the player's lane is picked up, held and used at once.
            BikeScript human = Game002.Human();
            Powerup prefab = factory.powerupPrefab.GetComponent<Powerup>();
            prefab.shouldForceType = true;
            prefab.typeToForce = PowerupType.Ghost;
            factory.SpawnAt(-20, 0, (int)human.transform.position.z + 8, NetworkViewID.unassigned);
            Assert.True(Game002.Until(() => human.powerups.holdingPowerups[0] != null, 100));
            Assert.Equal(PowerupType.Ghost, human.powerups.holdingPowerups[0].ptype);
            Assert.True(human.powerups.IsGhosted());
            Assert.True(Game002.Until(() => !human.powerups.IsGhosted(), 300));
            // Its static over, the bike's body shows again.
            Renderer body = human.transform.Find("Light_Wheel_Main_Body_GEO").renderer;
            Assert.True(Game002.Until(() => !body.GetComponent<StaticAnimator>().playing, 5) && body.enabled);
            // The fire button uses the first one held again.
            Game002.Press("P1Fire");
            Assert.Null(human.powerups.holdingPowerups[0]);
            Assert.True(human.powerups.IsGhosted());

            // However often the factory spawns, no more than its maximum lie in the arena.
            Game002.Play(2, 0, 0, powerups: true);
            factory = (PowerupFactory)UnityEngine.Object.FindObjectOfType(typeof(PowerupFactory));
            factory.meanSpawnInterval = 0.1f;
            factory.Spawn();
            Commands.Frames(60);
            Assert.InRange(GameObject.FindGameObjectsWithTag("Powerup").Length, 1, factory.maxPowerupCount);
        }

        [Fact]
        public void ObstaclesAndArenaPartsTakeTheirToll() {
            // With Randoms on, obstacles show up in quick play.
            Game002.Menu();
            Game002.Play(2, 0, 0, randoms: true);
            RandomSpawnZone zone = (RandomSpawnZone)UnityEngine.Object.FindObjectOfType(typeof(RandomSpawnZone));
            Assert.InRange(zone.spawnList.Length, 3, 6);
            Assert.True(Game002.Until(() => GameObject.Find("Random Block(Clone)") != null, 250));

            // Two players ride straight down their lanes (x = -20 and x = 20) across each arena's parts.
            Game002.Play(2, 0, 1);
            BikeScript first = Game002.Human(), second;
            Assert.True(Game002.Until(() => first.transform.position.z > -4, 300));
            Assert.True(first.onLava);
            // Circling on the lava (no walls are laid there) until it burns the bike up.
            Assert.True(Game002.Until(() => { if (Time.frameCount % 4 == 0) Input.SetButton("P1Left", Time.frameCount % 8 == 0); return !first.IsAlive(); }, 150));
            Assert.True(first.onLava);

            Game002.Play(2, 0, 2);
            first = Game002.Human();
            Commands.Frames(30);
            float grip = first.AccelerationOutput();
            Assert.True(Game002.Until(() => first.onSand, 300));
            Commands.Frames(2);
            Assert.True(first.AccelerationOutput() < grip);
            Assert.True(Game002.Until(() => !first.onSand, 100));

            Game002.Play(2, 0, 3);
            first = Game002.Human();
            second = Game002.Bike("Green");
            Transform bar = GameObject.Find("Spinning Bar").transform;
            Quaternion barAt = bar.rotation;
            Forcefield[] fields = ((Forcefield[])UnityEngine.Object.FindObjectsOfType(typeof(Forcefield))).OrderBy(f => f.transform.position.x).ToArray();
            bool[] onWhenCrossed = new bool[2];
            Assert.True(Game002.Until(() => {
                if (Mathf.Abs(first.transform.position.z) < 0.5f) onWhenCrossed[0] = fields[0].forcefieldOn;
                if (Mathf.Abs(second.transform.position.z) < 0.5f) onWhenCrossed[1] = fields[1].forcefieldOn;
                return first.transform.position.z > 3 && second.transform.position.z < -3 || !first.IsAlive() || !second.IsAlive();
            }, 400));
            Commands.Frames(3);
            // A field crossed while on blows the bike up as it leaves; one crossed while off lets it by.
            Assert.Equal(new[] { true, false }, onWhenCrossed);
            Assert.True(!first.IsAlive() && second.IsAlive());
            Assert.True(bar.rotation != barAt);

            // The fastest jump (level 3) falls fastest.
            PlayerPrefs.SetInt("FirstPlayerJump", 3);
            PlayerPrefs.SetInt("LastArena", 4);
            Game002.Load(Constants.GameScene);
            first = Game002.Human();
            second = Game002.Bike("Green");
            // Both lanes cross a flip pad: flipped, a bike jumps up and ducks down.
            Assert.True(Game002.Until(() => second.flipped, 200));
            // The flash of a flipped jump shows, its duration left at zero.
            second.flash.GetComponent<Flash>().duration = 0;
            Game002.Press("P2Jump");
            Assert.NotNull(GameObject.Find("Flash(Clone)"));
            Assert.Equal(Prefabs.RidingHeight + 2, second.transform.position.y, 3);
            Game002.Press("P2Duck");
            Assert.Equal(Prefabs.RidingHeight, second.transform.position.y, 3);
            Assert.True(Game002.Until(() => first.flipped, 200));
            Game002.Press("P1Jump");
            Assert.Equal(Prefabs.RidingHeight + 2, first.transform.position.y, 3);
            Game002.Press("P1Duck");
            Assert.Equal(Prefabs.RidingHeight, first.transform.position.y, 3);
            // The first rides off the open side, falls and is out.
            Assert.True(Game002.Until(() => first.falling, 300));
            Commands.Frames(1);
            Assert.True(Game002.Drawn("Off the edge!"));
            Assert.True(Game002.Until(() => !first.IsAlive(), 90));
            Assert.True(first.transform.position.y < -20);
        }

        [Fact]
        public void ATournamentIsRetriedWithOneLifeFewerAndContinued() {
            Game002.Menu();
            PlayerPrefs.SetInt("PowerupsEnabled", 0);
            Game002.Click("New Game");
            Assert.Equal(Constants.BikeScene, Application.loadedLevel);
            Assert.Equal(new[] { 1, 6, 1 }, new[] { "DeathMatch", "AttemptsLeft", "CurrentLevel" }.Select(k => PlayerPrefs.GetInt(k)));
            Game002.Click("Play");
            Assert.True(Game002.Drawn("Level 1: Grid"));
            Assert.True(Game002.Until(() => Application.loadedLevel == Constants.GameScene, 120));
            Commands.Frames(2);
            Assert.True(Game002.Drawn("Attempts left: 6"));
            Assert.Equal(4, Game002.Bikes().Length);

            BikeScript human = Game002.Human();
            Assert.True(Game002.Until(() => Time.timeScale == 1, 150));
            Game002.Press("P1Left");
            Assert.True(Game002.Until(() => !human.IsAlive(), 400));
            Commands.Frames(2);
            Assert.Equal(5, PlayerPrefs.GetInt("AttemptsLeft"));
            Game002.Click("Retry (5)");
            Assert.Equal(Constants.GameScene, Application.loadedLevel);
            Assert.True(Game002.Drawn("Attempts left: 5"));

            Game002.Menu();
            Game002.Click("Continue");
            Assert.Equal(Constants.ArenaScene, Application.loadedLevel);
            Assert.Equal(1, PlayerPrefs.GetInt("DeathMatch"));
        }

        [Fact]
        public void TheTutorialAdvancesOnTurnsJumpsAndObjectives() {
            // A jump level never chosen is repaired by the menu, or the tutorial's wall can't be cleared.
            PlayerPrefs.DeleteKey("FirstPlayerJump");
            Game002.Menu();
            Assert.Equal(2, PlayerPrefs.GetInt("FirstPlayerJump"));
            // The slow jump clears the tutorial's wall most easily.
            PlayerPrefs.SetInt("FirstPlayerJump", 1);
            PlayerPrefs.SetInt("PowerupsEnabled", 0);
            PlayerPrefs.SetInt("SpawnRandoms", 0);
            Game002.Click("How To Play");
            Game002.Click("Tutorial");
            Assert.Equal(Constants.GameScene, Application.loadedLevel);
            Assert.True(Loader.tutorialMode);
            BikeScript bike = Game002.Human();
            Assert.Equal(1, Game002.Bikes().Length);
            Commands.Frames(2);
            Assert.True(Game002.Drawn("Welcome to the Lightspeeder tutorial."));
            // It waits for each action: a left turn, a right turn, a jump.
            string[] actions = { null, null, "P2Left", null, "P2Right", null, null, "P2Jump" };
            for (int stage = 0; stage < actions.Length; stage++) {
                Assert.True(Game002.Until(() => TutorialControl.tutorial_stage == stage, 200));
                Commands.Frames(10);
                Assert.Equal(stage, TutorialControl.tutorial_stage);
                if (stage == 7) Game002.Nudge("P2Jump");
                else if (actions[stage] != null) Game002.Press(actions[stage]);
            }
            // Then for the objective behind the wall it puts ahead, which the bike jumps over.
            Assert.True(Game002.Until(() => TutorialControl.tutorial_stage == 9, 100));
            Transform wall = GameObject.Find("Tutorial Jump Wall(Clone)").transform;
            Assert.True(Game002.Until(() => Vector3.Dot(wall.position - bike.BikeFront(), bike.BikeForwardDirection()) < 4, 200));
            Game002.Nudge("P2Jump");
            Assert.True(Game002.Until(() => TutorialControl.tutorial_stage == 10, 60));
            Assert.Null(GameObject.Find("Tutorial Jump Wall(Clone)"));
            // And for the end of the maze, straight ahead.
            Assert.True(Game002.Until(() => TutorialControl.tutorial_stage == 13, 400));
            Assert.True(Game002.Until(() => TutorialControl.tutorial_stage == -1, 200));
            Assert.True(bike.IsAlive());
            Commands.Frames(2);
            Assert.True(Game002.Moderator().gameOver && Game002.Moderator().humanWon);
        }
    }

    /// <summary>Starting the 002 game's scenes and feeding them input.</summary>
    public static class Game002 {
        /// <summary>The main menu, as a player opens it (it sets the base physics values).</summary>
        public static void Menu() {
            Loader.tutorialMode = false;
            Program.Start(Constants.MenuScene);
            Commands.Frames(1);
        }

        public static void Load(int level) {
            Application.LoadLevel(level);
            Commands.Frames(2);
        }

        /// <summary>From the menu, a round of quick play (or a tournament level) in that arena, with
        /// powerups and random obstacles off unless asked.</summary>
        public static void Play(int humans, int ais, int arena, int deathMatch = 0, bool powerups = false, bool randoms = false) {
            PlayerPrefs.SetInt("Humans", humans);
            PlayerPrefs.SetInt("AIs", ais);
            PlayerPrefs.SetInt("DeathMatch", deathMatch);
            PlayerPrefs.SetInt("LastArena", arena);
            PlayerPrefs.SetInt("PowerupsEnabled", powerups ? 1 : 0);
            PlayerPrefs.SetInt("SpawnRandoms", randoms ? 1 : 0);
            PlayerPrefs.SetString("FirstPlayerColor", "Pink");
            PlayerPrefs.SetString("SecondPlayerColor", "Green");
            PlayerPrefs.SetFloat("Speed", 2);
            PlayerPrefs.SetInt("FirstPlayerJump", 2);
            PlayerPrefs.SetInt("SecondPlayerJump", 2);
            Load(Constants.GameScene);
        }

        public static BikeScript[] Bikes() { return (BikeScript[])UnityEngine.Object.FindObjectsOfType(typeof(BikeScript)); }
        public static BikeScript Bike(string color) { return Bikes().First(b => b.bikeName == color); }
        /// <summary>The first player's bike.</summary>
        public static BikeScript Human() { return Bike(PlayerPrefs.GetString("FirstPlayerColor")); }
        public static GameModerator Moderator() { return GameModerator.GetInstance(); }
        public static WallScript[] Walls(BikeScript owner) {
            return ((WallScript[])UnityEngine.Object.FindObjectsOfType(typeof(WallScript))).Where(w => w.owner == owner).ToArray();
        }

        /// <summary>Clicks the GUI control with that text and lets the game take it.</summary>
        public static void Click(string text) {
            GUI.Click(text);
            Commands.Frames(2);
        }

        /// <summary>A mouse drag across the screen's middle from x0 to x1.</summary>
        public static void Swipe(float x0, float x1) {
            Input.SetMousePosition(new Vector3(x0, 200, 0));
            Input.SetMouseButton(0, true);
            Commands.Frames(1);
            Input.SetMousePosition(new Vector3(x1, 200, 0));
            Input.SetMouseButton(0, false);
            Commands.Frames(2);
        }

        /// <summary>Presses and lets go an input button.</summary>
        public static void Press(string button) {
            Input.SetButton(button, true);
            Commands.Frames(1);
            Input.SetButton(button, false);
            Commands.Frames(1);
        }

        /// <summary>Moves an input axis for one frame.</summary>
        public static void Nudge(string axis) {
            Input.SetAxis(axis, 1);
            Commands.Frames(1);
            Input.SetAxis(axis, 0);
        }

        public static bool Drawn(string text) { return GUI.LastFrame.Any(d => d.text == text); }

        /// <summary>Runs frames until the condition holds, without a pause per frame.</summary>
        public static bool Until(Func<bool> condition, int maxFrames) { return World.RunUntil(condition, maxFrames, false); }
    }
}
