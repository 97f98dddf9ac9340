/*
 * Integer keys for scene meta tags as stored in InkScene.Data.
 */
namespace StoryCore.Component.Ink {
    public class InkSceneMetaTagTypes {
        public const int ACTORS = 0;
        public const int SCENES = 1;
        public const int BACKGROUNDS = 2;
        public const int INLINE_PICTURES = 3;
    }
}
