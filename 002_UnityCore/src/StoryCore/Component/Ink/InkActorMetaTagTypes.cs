/*
 * Integer keys for actor meta tags; InkActorMetaData finds these constants by reflection and uses
 * their values as data keys.
 */
namespace StoryCore.Component.Ink {
    public class InkActorMetaTagTypes {
        public const int ACTOR_NAME = 0;
        public const int AVATAR = 1;
        public const int AVATAR_OPTIONS = 2;
        public const int BUBBLE_TYPE = 100;
        public const int BUBBLE_FILL_RATE = 101;
        public const int BUBBLE_TEXT_COLOR = 102;
        public const int BUBBLE_BACKGROUND_COLOR = 103;
    }
}
