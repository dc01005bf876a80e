// The online scenes: the online menu (player settings, hosted games, the helper kept across loads),
// the lobby (the player list) and the online round (the game scene with the online loader and
// moderator). Art, sounds and skins are blank placeholders; only what the scripts look up is built.
using UnityEngine;

namespace Host {
    public static partial class Scenes {
        static partial void BuildOnlineMenu() {
            GameObject menu = new GameObject("Online Menu");
            menu.AddComponent<AudioSource>();
            OnlineMenu script = (OnlineMenu)Prefabs.Placeholders(menu.AddComponent<OnlineMenu>());
            script.bike1 = PreviewBike("Bike 1", new Vector3(0, 0, 10));

            GameObject helper = new GameObject("Online Helper");
            helper.AddComponent<NetworkView>();
            helper.AddComponent<OnlineHelper>();
        }

        static partial void BuildOnlineLobby() {
            GameObject item = new GameObject("Player List Item");
            item.AddComponent<NetworkView>();
            OnlineLobbyPlayerListItem row = item.AddComponent<OnlineLobbyPlayerListItem>();
            row.colorWidget = item.AddComponent<ColorSelectionWidget>();
            row.jumpWidget = item.AddComponent<JumpSelectionWidget>();
            Engine.MakePrefab(item);

            GameObject camera = new GameObject("Main Camera");
            camera.AddComponent<NetworkView>();
            camera.AddComponent<OnlineLobby>().listItemPrefab = item;
        }

        /// <summary>The game scene; the loader sends its RPCs through its own view and numbers the views
        /// of the moderator, the powerup factory and the random spawner (OnlineLoader.SetNetworkViewIDs).</summary>
        static partial void BuildOnlineScene() {
            GameScene(typeof(OnlineGameModerator), typeof(OnlineLoader)).gameObject.AddComponent<NetworkView>();
            foreach (string name in new[] { "Moderator", "PowerupFactory", "RandomSpawner" }) GameObject.Find(name).AddComponent<NetworkView>();
        }
    }
}
