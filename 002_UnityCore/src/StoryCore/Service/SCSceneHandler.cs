/*
 * Scene service that remembers which story, chapter and variant the Stage scene plays. Every
 * transition sets the return scene to Hub. TransitionToStory prunes saved chapter data, records
 * the position and loads Stage, and Reset clears the position.
 */
using StoryCore.Model;
using StoryCore.State;
using UnityCore.Service.Scene;

namespace StoryCore.Service
{
    public class SCSceneHandler : SceneHandler
    {
        public Story CurrentStory { get; set; }
        public long CurrentChapterIndex { get; set; }
        public long CurrentVariantIndex { get; set; }

        public static SCSceneHandler Get()
        {
            return UnityCore.GlobalState.Get<ISceneService>() as SCSceneHandler;
        }

        public override void Reset()
        {
            base.Reset();
            CurrentStory = null;
            CurrentChapterIndex = 0;
            CurrentVariantIndex = 0;
        }

        public override void TransitionToScene(string sceneName, bool startImmediately = true)
        {
            ReturnScene = "Hub";
            base.TransitionToScene(sceneName, startImmediately);
        }

        public void TransitionToStory(Story story, int chapterIndex)
        {
            var storyData = SCUser.Get().stories[story.id];
            var chaptersCount = story.chapters.Count;
            for (int i = 0; i < chaptersCount; i++)
            {
                // Keeps only the target chapter and the one before it. For chapterIndex 3 with 6
                // chapters, data for 0, 1, 4 and 5 is deleted, while 2 and 3 remain.
                if (i > chapterIndex || i < chapterIndex - 1)
                {
                    storyData.Delete(i);
                }
            }

            CurrentStory = story;
            CurrentChapterIndex = chapterIndex;
            CurrentVariantIndex = story.GetVariant(chapterIndex);
            TransitionToScene("Stage");
        }

        public bool ContentAvailableForStory(Story story, int chapterIndex)
        {
            var variantIndex = story.GetVariant(chapterIndex);
            var assetHandler = UnityCore.GlobalState.Get<UnityCore.Service.Asset.IAssetService>();
            // Only the ink JSON asset of the chapter's chosen variant is checked.
            return assetHandler.IsAssetAvailable(story.chapters[chapterIndex].variants[variantIndex].inkJSONAsset);
        }
    }
}
