// Scene 0, the 003 main scene: the app's singletons, LSApplication with MasterPanelManager and one
// object per "[Panel] ..." name, and the game that GameFactory starts under the game panel. Objects
// wake in the order they are made here.
using UnityEngine;

namespace Host {
    public static partial class Scenes {
        /// <summary>
        /// Builds the main scene in a fixed order: the singletons and the GameObjectFactory come
        /// first, then LSApplication and LSAnalytics, then the panel manager and every panel, and
        /// the game objects last. Moving LSApplication above the singletons would change which of
        /// them exist when it wakes.
        /// </summary>
        static partial void BuildMainScene() {
            // Singletons, before LSApplication wakes and starts.
            new GameObject("BackendDispatcher", typeof(BackendDispatcher));
            new GameObject("ChHighscores", typeof(ChHighscores));
            // Builds the GameObjectFactory with its arenas, bike, effects and missile prefabs, so
            // it is already in place when LSApplication is created a few lines below.
            Factory();
            // A choice: the EZ GUI camera's half height, in the units the panels are laid out in.
            new GameObject("AyEZGUI").AddComponent<AyEZGUI>().screenHeight = 10;
            // Placeholders hands back the component it was given, so the cast to MusicPlayer
            // holds; screams is then set to an empty array, which gives zero clips rather than a
            // null field.
            MusicPlayer music = (MusicPlayer)Prefabs.Placeholders(new GameObject("MusicPlayer", typeof(AudioSource)).AddComponent<MusicPlayer>());
            music.screams = new AudioClip[0];
            new GameObject("TutorialGameRules", typeof(TutorialGameRules));
            new GameObject("LSApplication", typeof(LSApplication));
            // After LSApplication has set the backend client's URL: it sends the last run's events as it wakes.
            new GameObject("LSAnalytics", typeof(LSAnalytics));

            // The panel manager's camera, purchase box and loading screen are separate root
            // objects, not children of the manager.
            MasterPanelManager panels = new GameObject("MasterPanelManager").AddComponent<MasterPanelManager>();
            panels.uiCamera = new GameObject("UICamera").AddComponent<Camera>();
            panels.verifyingPurchaseMessageBox = new GameObject("VerifyingPurchaseMessageBox");
            Text(panels.verifyingPurchaseMessageBox.transform, "Message");
            panels.loadingScreen = new GameObject("LoadingScreen");
            Text(panels.loadingScreen.transform, "Message").Text = "loading";
            // A null parent makes the app popup a root object; Child then leaves its transform at
            // the top of the hierarchy.
            panels.appPopup = Popup(null, "AppPopup");

            // Panel returns the transform of a new root object named "[Panel] MainMenu"; the
            // buttons below are made as its children.
            Transform menu = Panel("MainMenu");
            PanelButton(menu, "PlayButton", MasterPanelManager.Panel.GAME_SELECTION);
            PanelButton(menu, "CreditsButton", MasterPanelManager.Panel.CREDITS);
            UIButton buyBits = Button(menu, "BuyBitsButton");
            // BuyBitsButton sits on the same object as the UIButton it is handed, so both share
            // the BuyBitsButton child of the menu.
            buyBits.gameObject.AddComponent<BuyBitsButton>().button = buyBits;
            SpriteText bits = Text(menu, "BitsCount");
            bits.gameObject.AddComponent<BitsCount>().bitsCount = bits;

            // The screen script goes on the panel object itself, so its buttons become children of
            // the panel.
            GameSelectionScreen modes = Panel("GameSelection").gameObject.AddComponent<GameSelectionScreen>();
            modes.challengeButton = Button(modes.transform, "ChallengeButton");
            modes.survivalButton = Button(modes.transform, "SurvivalButton");
            modes.quickPlayButton = Button(modes.transform, "QuickPlayButton");
            modes.backButton = Button(modes.transform, "BackButton");

            BikeSelectionPhase bikes = Panel("BikeSelection").gameObject.AddComponent<BikeSelectionPhase>();
            bikes.bikes = new Transform[4];
            bikes.radioButtion = new UIRadioBtn[4];
            bikes.buyBitsButtons = new GameObject[4];
            // All four bikes get a preview transform and a radio button. Only bikes 1 to 3 get a
            // buy button, so buyBitsButtons[0] stays null. For example, i = 2 makes Bike2,
            // BikeButton2 and BuyButton2, whose bikeCostText child also gets a Renderer.
            for (int i = 0; i < 4; i++) {
                bikes.bikes[i] = Child(bikes.transform, "Bike" + i).transform;
                bikes.radioButtion[i] = Child(bikes.transform, "BikeButton" + i).AddComponent<UIRadioBtn>();
                if (i == 0) continue; // bike 0 is owned from the start
                bikes.buyBitsButtons[i] = Child(bikes.transform, "BuyButton" + i);
                bikes.buyBitsButtons[i].AddComponent<UIButton>();
                bikes.buyBitsButtons[i].AddComponent<Renderer>();
                Text(bikes.buyBitsButtons[i].transform, "bikeCostText").gameObject.AddComponent<Renderer>();
            }
            // The order is fixed: index 0 is the Next button and index 1 is the Back button.
            bikes.sceneButtons = new[] {
                Child(bikes.transform, "NextButton").AddComponent<UIRadioBtn>(),
                Child(bikes.transform, "BackButton").AddComponent<UIRadioBtn>()
            };
            bikes.playerName = Text(bikes.transform, "PlayerName");
            bikes.popup = Popup(bikes.transform, "Popup");

            // One button per level of the challenge circuit.
            ChallengeLevelSelection levels = Panel("ArenaSelection").gameObject.AddComponent<ChallengeLevelSelection>();
            levels.levelButtons = new UIButton[9];
            // Names run from one while indices start at zero: levelButtons[0] is "Level1" and
            // levelButtons[8] is "Level9".
            for (int i = 0; i < 9; i++) levels.levelButtons[i] = Button(levels.transform, "Level" + (i + 1));

            Transform hud = Panel("GameHUD");
            hud.gameObject.AddComponent<GameScreen>();
            // The Results child holds the ResultsScreenPanelManager, and each results screen is a
            // "[Panel] " child beneath it rather than a root panel.
            Transform results = Child(hud, "Results").transform;
            results.gameObject.AddComponent<ResultsScreenPanelManager>();
            // RoundScreen serves both the win and the lose screen, and LevelWinScreen serves both
            // the challenge and the survival level wins. The ChallengeWinScreen constraint means
            // every type passed here derives from it.
            ResultsScreen<RoundScreen>(results, "RoundWinScreen");
            ResultsScreen<RoundScreen>(results, "RoundLoseScreen");
            ResultsScreen<ChallengeWinScreen>(results, "ChallengeWinScreen");
            ResultsScreen<LevelWinScreen>(results, "ChallengeLevelWinScreen");
            ResultsScreen<GameOverScreen>(results, "GameOverScreen");
            ResultsScreen<LevelWinScreen>(results, "SurvivalLevelWinScreen");
            // The tutorial lose screen is not a ChallengeWinScreen, so it is wired by hand with
            // only two buttons and a title.
            TutorialLostScreen tutorialLost = Child(results, "[Panel] TutorialLoseScreen").AddComponent<TutorialLostScreen>();
            tutorialLost.leftButton = Button(tutorialLost.transform, "LeftButton");
            tutorialLost.rightButton = Button(tutorialLost.transform, "RightButton");
            tutorialLost.title = Text(tutorialLost.transform, "Title");
            DisplayHUD display = Child(hud, "HUD").AddComponent<DisplayHUD>();
            display.killsHud.text = Text(display.transform, "Kills");
            display.timeHud.text = Text(display.transform, "Time");
            display.powerupIndicator = Child(display.transform, "PowerupIndicator").AddComponent<PowerupIndicator>();
            display.powerupIndicator.message = Text(display.powerupIndicator.transform, "Message");
            // The powerup indicator is built with its message text and then deactivated, so the
            // HUD starts without it showing.
            display.powerupIndicator.gameObject.active = false;
            EZControl controls = Child(hud, "Controls").AddComponent<EZControl>();
            controls.leftButton = Button(controls.transform, "LeftButton");
            controls.rightButton = Button(controls.transform, "RightButton");
            controls.jumpButton = Button(controls.transform, "JumpButton");
            controls.powerupButton = Button(controls.transform, "PowerupButton");
            TutorialMessageBox messageBox = Child(hud, "TutorialMessageBox").AddComponent<TutorialMessageBox>();
            // The message text and OK button hang under the Box child, not under the message box
            // object itself.
            messageBox.box = Child(messageBox.transform, "Box");
            messageBox.messageText = Text(messageBox.box.transform, "Message");
            messageBox.okButton = Button(messageBox.box.transform, "OkButton");
            SurvivalModeHUD survival = Child(hud, "SurvivalModeHUD").AddComponent<SurvivalModeHUD>();
            survival.playerLivesText = Text(survival.transform, "PlayerLives");
            survival.enemyLivesText = Text(survival.transform, "EnemyLives");
            // Covering the game with the options pauses it.
            PanelButton(hud, "PauseButton", MasterPanelManager.Panel.OPTIONS);

            CreditsScreen credits = Panel("CreditScreen").gameObject.AddComponent<CreditsScreen>();
            credits.mainMenuButton = Button(credits.transform, "MainMenuButton");
            credits.backButton = Button(credits.transform, "BackButton");

            // One button per bits pack, named by the pack.
            PurchaseBitsScreen bitsStore = Panel("PurchaseBitsScreen").gameObject.AddComponent<PurchaseBitsScreen>();
            bitsStore.packButtons = new UIButton[3];
            // Casting 0, 1 and 2 to ItemName and calling ToString gives each pack's member name,
            // which becomes the button's name.
            for (int i = 0; i < 3; i++) bitsStore.packButtons[i] = Button(bitsStore.transform, ((LSInAppPurchasesStore.ItemName)i).ToString());
            // One button per powerup with a price (LSPrices), named by its type; the fire ring is NumOf.
            PowerupScreen powerups = Panel("PowerUPScreen").gameObject.AddComponent<PowerupScreen>();
            // The array is sized to hold index NumOf and is indexed by each type's value. Only the
            // four listed types get a button; slots for any other value stay null.
            powerups.powerupButtons = new UIButton[(int)PowerupType.NumOf + 1];
            foreach (PowerupType type in new[] { PowerupType.Acceleration, PowerupType.Jump, PowerupType.Juggernaut, PowerupType.NumOf })
                powerups.powerupButtons[(int)type] = Button(powerups.transform, type.ToString());
            PanelButton(powerups.transform, "PlayButton", MasterPanelManager.Panel.GAME);

            // These panels are bare named roots with no script or children.
            foreach (string name in new[] { "StoreScreen", "OptionsScreen", "AboutScreen", "StoreSelectScreen" })
                Panel(name);

            // The game GameFactory starts: the moderator and the loader stay inactive until then.
            Prefabs.SpawnPoints();
            Prefabs.InfluenceMap();
            GameFactory game = new GameObject("GameFactory").AddComponent<GameFactory>();
            game.moderator = Prefabs.Moderator(typeof(GameModerator));
            // The loader's cameras are assigned after it is deactivated; the fields are set
            // whether or not the object is active.
            game.moderator.gameObject.active = false;
            game.loader = (Loader)Prefabs.Placeholders(new GameObject("Loader").AddComponent<Loader>());
            game.loader.gameObject.active = false;
            game.loader.playerCamera = Prefabs.PlayerCamera();
            game.loader.minimapCamera1 = Prefabs.MiniMapCamera("MiniMapCamera1");
            // The bits capsules each round's arena gets.
            game.loader.bitsFactory = Engine.MakePrefab(Coins(Prefabs.Node("Bits Factory", null, Vector3.zero), new Vector3(10, 0, 10), 4));
        }

        /// <summary>The 003 arenas, each with its PowerupFactory (the bonus round's, 1, with its bits
        /// capsules), the bike, the powerups' data (the fire ring at NumOf), effects and missile.</summary>
        static void Factory() {
            // The factory's powerupData holds the shared Prefabs.PowerupData entries followed by
            // the fire ring at index data.Length. The effects array below is sized from this
            // combined array, one effect per entry.
            GameObjectFactory factory = new GameObject("GameObjectFactory").AddComponent<GameObjectFactory>();
            PowerupData[] data = Prefabs.PowerupData();
            GameObject fireRing = Prefabs.Node("Powerup Data Fire Ring", null, Vector3.zero);
            PDFireRing ring = fireRing.AddComponent<PDFireRing>();
            ring.ptype = PowerupType.NumOf;
            ring.color = Prefabs.Material(fireRing.name);
            ring.message = "Fire ring!";
            ring.length = 5;
            // A chained assignment sets both the wall scale factor and the time factor to 1.
            ring.wallScaleFactor = ring.timeFactor = 1;
            Engine.MakePrefab(fireRing);
            factory.powerupData = new PowerupData[data.Length + 1];
            data.CopyTo(factory.powerupData, 0);
            factory.powerupData[data.Length] = ring;
            // A single powerup prefab is made here and shared by every arena's PowerupFactory.
            GameObject powerup = Prefabs.Powerup(data);
            factory.newArenas = new GameObject[18];
            for (int i = 0; i < factory.newArenas.Length; i++) {
                GameObject arena = Prefabs.Arena(i);
                Prefabs.PowerupFactory(powerup).transform.parent = arena.transform;
                // The bonus round's capsules lie ahead of the first spawn point.
                if (i == 1) Coins(arena, new Vector3(-20, 0, -37), 5);
                factory.newArenas[i] = Engine.MakePrefab(arena);
            }
            factory.bikePrefab = Prefabs.Bike(data);
            factory.scoreManagerPrefab = Prefabs.ScoreManager();
            factory.powerupEffects = new GameObject[factory.powerupData.Length];
            for (int i = 0; i < factory.powerupEffects.Length; i++) {
                // Each effect is named after the enum value of its index; an index that no
                // PowerupType member has shows as its number.
                GameObject effect = Prefabs.Node("Effect " + (PowerupType)i, null, Vector3.zero);
                Prefabs.Look(effect);
                effect.AddComponent<AyFollower>();
                // The fire ring burns the bikes that ride into it, but its owner's (on the owner's layer).
                if (i == (int)PowerupType.NumOf) {
                    // Only the effect at index NumOf gets a trigger box, scaled to 8 by 2 by 8.
                    effect.AddComponent<BoxCollider>().isTrigger = true;
                    effect.transform.localScale = new Vector3(8, 2, 8);
                }
                factory.powerupEffects[i] = Engine.MakePrefab(effect);
            }
            GameObject missile = Prefabs.Block("Missile", null, Vector3.zero, new Vector3(0.5f, 0.5f, 1), "Untagged", 0, true, true);
            missile.AddComponent<MissileProjectile>();
            factory.missilePrefab = Engine.MakePrefab(missile);
        }

        /// <summary>Bits capsules (tagged "Coin") in a line northward from start, 3 m apart, at riding height.</summary>
        static GameObject Coins(GameObject parent, Vector3 start, int count) {
            // Each capsule sits 3 units further along z than the previous one, at
            // Prefabs.RidingHeight. For example, a start of (10, 0, 10) with count 4 gives z
            // values 10, 13, 16 and 19.
            for (int i = 0; i < count; i++)
                Prefabs.Block("Bits Capsule", parent, start + new Vector3(0, Prefabs.RidingHeight, 3 * i), new Vector3(1.5f, 1.5f, 1.5f), "Coin", 2, true, true);
            return parent;
        }

        /// <summary>
        /// A null parent leaves the new object at the root of the scene.
        /// </summary>
        static GameObject Child(Transform parent, string name) {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            return go;
        }

        static Transform Panel(string name) { return new GameObject("[Panel] " + name).transform; }

        static SpriteText Text(Transform parent, string name) { return Child(parent, name).AddComponent<SpriteText>(); }

        /// <summary>A button with its label.</summary>
        static UIButton Button(Transform parent, string name) {
            // Every button gets a SpriteText child named "Label"; Popup relies on this child to
            // find its OK and cancel texts.
            UIButton button = Child(parent, name).AddComponent<UIButton>();
            Text(button.transform, "Label");
            return button;
        }

        static void PanelButton(Transform parent, string name, MasterPanelManager.Panel panel) {
            PanelButton script = Child(parent, name).AddComponent<PanelButton>();
            // The UIButton is added to the same object as the PanelButton script and wired to it.
            script.button = script.gameObject.AddComponent<UIButton>();
            script.panel = panel;
        }

        /// <summary>A popup, hidden (scaled to nothing) until it pops up.</summary>
        static OkCancelPopup Popup(Transform parent, string name) {
            OkCancelPopup popup = Child(parent, name).AddComponent<OkCancelPopup>();
            popup.transform.localScale = Vector3.zero;
            popup.okButton = Button(popup.transform, "OkButton");
            // GetComponentInChildren finds the "Label" SpriteText that Button created under the OK
            // button.
            popup.okText = popup.okButton.GetComponentInChildren<SpriteText>();
            popup.cancelButton = Button(popup.transform, "CancelButton");
            popup.cancelText = popup.cancelButton.GetComponentInChildren<SpriteText>();
            popup.messageText = Text(popup.transform, "Message");
            return popup;
        }

        static void ResultsScreen<T>(Transform parent, string name) where T : ChallengeWinScreen {
            T screen = Child(parent, "[Panel] " + name).AddComponent<T>();
            screen.topGraphicButton = Button(screen.transform, "TopGraphicButton");
            screen.middleButton = Button(screen.transform, "MiddleButton");
            screen.leftButton = Button(screen.transform, "LeftButton");
            screen.rightButton = Button(screen.transform, "RightButton");
            screen.livesText = Text(screen.transform, "LivesText");
            // Only LevelWinScreen types get the title and third info title; for the other types
            // the "as" cast yields null and the method returns early.
            LevelWinScreen levelWin = screen as LevelWinScreen;
            if (levelWin == null) return;
            levelWin.title = Text(screen.transform, "Title");
            levelWin.info3Title = Text(screen.transform, "Info3Title");
        }
    }
}
