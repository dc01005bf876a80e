// Builds the objects of each scene, as the engine would load them.
namespace Host {
    public static class Scenes {
        public static void Build(int level) {
        }
    }
}
