/*
 * Supplies story context to analytics under three keys. When the event is exactly a
 * ChapterUnlockEvent, each provider reads the IDs from it. For any other event it uses the scene
 * handler's current story, chapter index and variant index, but only while the Stage scene is
 * active with a story set; otherwise it returns null.
 */
using StoryCore.Service.Analytics.Events;
using UnityCore.Event;
using UnityCore.Service.Analytics.Data;

namespace StoryCore.Service.Analytics.Data
{
    public class StoryDataSource : AnalyticsDataSource
    {
        const string STORY_ID = "story_id";
        const string CHAPTER_ID = "chapter_id";
        const string VARIANT_ID = "category_id";

        /// <summary>
        /// Both checks must pass before the fallbacks read CurrentStory. Outside Stage, or with no
        /// story set, every fallback yields null.
        /// </summary>
        bool InStage { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Stage" && SCSceneHandler.Get().CurrentStory != null; } }

        [DataProvider(STORY_ID)]
        object StoryID(IGameEvent gameEvent)
        {
            long? storyID = null;

            // This is an exact type comparison, so a subclass of ChapterUnlockEvent takes the
            // scene-state path instead.
            if (gameEvent.GetType() == typeof(ChapterUnlockEvent))
            {
                var unlockEvent = gameEvent as ChapterUnlockEvent;
                storyID = unlockEvent.StoryID;
            }
            else
            {
                // The cast to long? lets the conditional mix an ID with null; a null result is
                // returned as a null object.
                storyID = InStage ? (long?)(SCSceneHandler.Get().CurrentStory.id) : null;
            }

            return storyID;
        }

        [DataProvider(CHAPTER_ID)]
        object ChapterID(IGameEvent gameEvent)
        {
            long? chapterID = null;

            if (gameEvent.GetType() == typeof(ChapterUnlockEvent))
            {
                var unlockEvent = gameEvent as ChapterUnlockEvent;
                chapterID = unlockEvent.ChapterID;
            }
            else
            {
                chapterID = InStage ? (long?)(SCSceneHandler.Get().CurrentChapterIndex) : null;
            }

            return chapterID;
        }

        [DataProvider(VARIANT_ID)]
        object VariantID(IGameEvent gameEvent)
        {
            long? variantID = null;

            if (gameEvent.GetType() == typeof(ChapterUnlockEvent))
            {
                var unlockEvent = gameEvent as ChapterUnlockEvent;
                variantID = unlockEvent.VariantID;
            }
            else
            {
                variantID = InStage ? (long?)(SCSceneHandler.Get().CurrentVariantIndex) : null;
            }

            return variantID;
        }
    }
}
