// The online scenes: the online menu (player settings, hosted games, the helper kept across loads),
// the lobby (the player list) and the online round (the game scene with the online loader and
// moderator). Art, sounds and skins are blank placeholders; only what the scripts look up is built.
using UnityEngine;

namespace Host {
    public static partial class Scenes {
        static partial void BuildOnlineMenu() {
            GameObject bike = new GameObject("Preview Bike");
            bike.AddComponent<MeshRenderer>().material = new Material();
            bike.AddComponent<BikeSelectionShow>();
            bike.AddComponent<SwipeDetector>();
            foreach (string part in new[] { "Light_Wheel_Main_Body_GEO", "Light_Wheel_Lights_GEO" }) {
                GameObject child = new GameObject(part);
                child.AddComponent<MeshRenderer>().material = new Material();
                child.transform.parent = bike.transform;
            }

            GameObject menu = new GameObject("Online Menu");
            menu.AddComponent<AudioSource>();
            OnlineMenu script = menu.AddComponent<OnlineMenu>();
            script.bike1 = bike;
            script.hoverSound = new AudioClip();
            script.selectSound = new AudioClip();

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
    }
}
