/*
 * A chapter-unlock purchase event carrying story, chapter and variant IDs, which StoryDataSource
 * reads directly.
 */
using UnityCore.Service.Analytics.Events;

namespace StoryCore.Service.Analytics.Events
{
    public class ChapterUnlockEvent : GameItemBuyEvent
    {
        public long StoryID { get; set; }
        public int ChapterID { get; set; }
        public int VariantID { get; set; }
    }
}
