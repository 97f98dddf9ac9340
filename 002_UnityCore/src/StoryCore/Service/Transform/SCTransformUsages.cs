/*
 * Named integer usage IDs for the offline handler and the post-effect camera.
 */
namespace StoryCore.Service.Transform
{
    public class SCTransformUsages
    {
        public const int OFFLINE_HANDLER = 1;
        public const int POST_EFFECT_CAMERA = 2000;
    }
}
