// The 002 game's scenes: the main menu (NewMenu), the bike selection (ColorSelection), the arena
// selection (ArenaSelectionScreen) and the game (Loader and "Moderator"), with the objects and prefabs
// their scripts look up.
using UnityEngine;

namespace Host {
    public static partial class Scenes {
        static partial void BuildMenuScene() {
            GameObject menu = new GameObject("Menu");
            menu.AddComponent<AudioSource>();
            NewMenu script = (NewMenu)Prefabs.Placeholders(menu.AddComponent<NewMenu>());
            script.backgroundImage = new GameObject("Background").AddComponent<GUITexture>();
            // The How To Play pages, in the order of its buttons, hidden until shown.
            string[] pages = { "Introduction", "Controls", "Powerups", "Game modes" };
            script.help = new HelpScreen[pages.Length];
            for (int i = 0; i < pages.Length; i++) {
                script.help[i] = new GameObject("Help " + pages[i]).AddComponent<HelpScreen>();
                script.help[i].gameObject.active = false;
            }
        }

        static partial void BuildBikeScene() {
            GameObject selection = new GameObject("Color Selection");
            selection.AddComponent<AudioSource>();
            ColorSelection script = (ColorSelection)Prefabs.Placeholders(selection.AddComponent<ColorSelection>());
            script.bike1 = PreviewBike("Bike 1", new Vector3(-3, 0, 10));
            script.bike2 = PreviewBike("Bike 2", new Vector3(3, 0, 10));
        }

        /// <summary>A showroom bike: it spins, jumps at its jump speed, takes the chosen colour on its body
        /// and lights, and changes colour on a swipe.</summary>
        static GameObject PreviewBike(string name, Vector3 position) {
            GameObject bike = Prefabs.Node(name, null, position);
            Prefabs.Look(bike);
            Prefabs.Look(Prefabs.Node("Light_Wheel_Main_Body_GEO", bike, Vector3.zero));
            Prefabs.Look(Prefabs.Node("Light_Wheel_Lights_GEO", bike, Vector3.zero));
            bike.AddComponent<BikeSelectionShow>();
            bike.AddComponent<SwipeDetector>();
            return bike;
        }

        static partial void BuildArenaScene() {
            GameObject selection = new GameObject("Arena Selection");
            selection.AddComponent<AudioSource>();
            // A swipe anywhere on the screen switches arenas (a choice).
            selection.AddComponent<SwipeDetector>().swipeArea = new Rect(0, 0, Screen.width, Screen.height);
            ArenaSelectionScreen script = (ArenaSelectionScreen)Prefabs.Placeholders(selection.AddComponent<ArenaSelectionScreen>());
            script.arenaPrefabs = Prefabs.Arenas(Prefabs.ArenaNames.Length);
        }

        static partial void BuildGameScene() {
            GameScene(typeof(GameModerator), typeof(Loader));
        }

        /// <summary>The game scene's objects: SpawnPoint1-4, the influence map, "PowerupFactory",
        /// "RandomSpawner", two minimap cameras, "Moderator" and, last, the loader that builds the game
        /// in its Awake (the moderator and the loader are of the given types).</summary>
        public static Loader GameScene(System.Type moderatorType, System.Type loaderType) {
            PowerupData[] powerupData = Prefabs.PowerupData();
            Prefabs.SpawnPoints();
            Prefabs.InfluenceMap();
            Prefabs.PowerupFactory(Prefabs.Powerup(powerupData));
            Prefabs.RandomSpawner();
            MiniMapCamera minimap1 = Prefabs.MiniMapCamera("MiniMapCamera1");
            MiniMapCamera minimap2 = Prefabs.MiniMapCamera("MiniMapCamera2");
            Prefabs.Moderator(moderatorType);
            Loader loader = (Loader)new GameObject("Loader").AddComponent(loaderType);
            Prefabs.FillLoader(loader, powerupData, minimap1, minimap2);
            return loader;
        }
    }
}
