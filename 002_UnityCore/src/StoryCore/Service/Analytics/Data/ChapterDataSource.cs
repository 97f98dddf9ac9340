/*
 * Supplies chapter analytics values. Each DataProvider-tagged method returns one value under the
 * key in its attribute. Four of them read fields straight off a ChapterUpdateEvent, and one looks
 * up how many times the player has read the chapter currently on screen.
 */
using System;
using StoryCore.Service.Analytics.Events;
using StoryCore.State;
using UnityCore.Event;
using UnityCore.Service.Analytics.Data;

namespace StoryCore.Service.Analytics.Data {
	public class ChapterDataSource : AnalyticsDataSource {
		private const String CHOICE_GROUP_ID = "choice_id";
		private const String PREMIUM_CHOICE = "premium";
		private const String AVATAR_ASSET = "avatar";
		private const String USER_INPUT = "user_input";
		private const String READ_COUNT = "replay_num";

		[DataProvider(CHOICE_GROUP_ID)]
		private Object ChoiceGroupID(ChapterUpdateEvent gameEvent) {
			return gameEvent.ChoiceGroupID;
		}

		[DataProvider(PREMIUM_CHOICE)]
		private Object PremiumChoice(ChapterUpdateEvent gameEvent) {
			return gameEvent.PremiumChoice;
		}

		[DataProvider(AVATAR_ASSET)]
		private Object AvatarAsset(ChapterUpdateEvent gameEvent) {
			return gameEvent.AvatarAsset;
		}

		[DataProvider(USER_INPUT)]
		private Object UserInput(ChapterUpdateEvent gameEvent) {
			return gameEvent.UserInput;
		}

		[DataProvider(READ_COUNT)]
		private Object ReadCount(IGameEvent gameEvent) {
			// Stays null when no story is open. Otherwise it reads the user's reads list for the
			// current story at the current chapter index, so both the story id and the chapter
			// index must exist in the user's records.
			Object reads = null;
			var sceneHandler = SCSceneHandler.Get();
			if (sceneHandler.CurrentStory != null) {
				reads = SCUser.Get().stories[sceneHandler.CurrentStory.id].reads[sceneHandler.CurrentChapterIndex];
			}

			return reads;
		}
	}
}
