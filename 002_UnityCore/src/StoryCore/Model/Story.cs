using System;
using System.Collections.Generic;
using StoryCore.State;

namespace StoryCore.Model
{
	// ------------------------------------------------------------------------
	/// A story of the catalogue, with the reader's progress taken from the saved user state
	// ------------------------------------------------------------------------
	[Serializable]
	public class Story
	{
		public long id;
		public string title;
		public string author;
		public string description;

		/// <summary>
		/// Sprite asset names of the pre-story popup image, the row cover and the banner.
		/// </summary>
		public string preStoryImage;
		public string cover;
		public string banner;

		/// <summary>
		/// Labels such as "new" and "top-pick".
		/// </summary>
		public List<string> tags;
		public int sortOrder;
		public List<Chapter> chapters;

		/// <summary>
		/// True once the reader has saved data for any chapter, finished stories included.
		/// </summary>
		public bool InProgress
		{
			get { return GetLatestSavedChapterData() != null; }
		}

		/// <summary>
		/// True when the last chapter is saved as complete.
		/// </summary>
		public bool Complete
		{
			get { return GetProgress() >= 1f; }
		}

		/// <summary>
		/// Every reader gets the chapter's first variant: the saved chapter data keeps no variant,
		/// and replaying the saved inputs needs the same variant each time.
		/// </summary>
		public int GetVariant(int chapterIndex)
		{
			return 0;
		}

		/// <summary>
		/// Chapters finished over chapters in the story, from the latest saved chapter: with 5
		/// chapters, chapter 2 in progress gives 0.4 and chapter 2 complete gives 0.6.
		/// </summary>
		public float GetProgress()
		{
			ChapterData chapterData = GetLatestSavedChapterData();
			if (chapterData == null)
			{
				return 0f;
			}

			int chaptersDone = Convert.ToInt32(chapterData.Key) + (chapterData.complete ? 1 : 0);
			return (float)chaptersDone / chapters.Count;
		}

		/// <summary>
		/// The saved data of the highest chapter that is complete or holds inputs, or null when the
		/// reader has not begun the story. Its Key is the chapter index.
		/// </summary>
		public ChapterData GetLatestSavedChapterData()
		{
			StoryData storyData;
			if (!SCUser.Get().stories.HasData(id, out storyData))
			{
				return null;
			}

			for (int chapterIndex = chapters.Count - 1; chapterIndex >= 0; chapterIndex--)
			{
				ChapterData chapterData = storyData[chapterIndex];
				if (chapterData.complete || chapterData.inputs.Count > 0)
				{
					return chapterData;
				}
			}

			return null;
		}
	}
}
