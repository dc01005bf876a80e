// Builds the objects of each scene, as the engine would load them: scene 0 is the 003 main scene,
// the others are at the indices Constants names. Each scene is built in its own file.
namespace Host {
    public static partial class Scenes {
        public static void Build(int level) {
            if (level == 0) BuildMainScene();
            else if (level == Constants.MenuScene) BuildMenuScene();
            else if (level == Constants.BikeScene) BuildBikeScene();
            else if (level == Constants.ArenaScene) BuildArenaScene();
            else if (level == Constants.GameScene) BuildGameScene();
            else if (level == Constants.OnlineMenu) BuildOnlineMenu();
            else if (level == Constants.OnlineLobby) BuildOnlineLobby();
            else if (level == Constants.OnlineScene) BuildOnlineScene();
        }

        static partial void BuildMainScene();
        static partial void BuildMenuScene();
        static partial void BuildBikeScene();
        static partial void BuildArenaScene();
        static partial void BuildGameScene();
        static partial void BuildOnlineMenu();
        static partial void BuildOnlineLobby();
        static partial void BuildOnlineScene();
    }
}
