/*
 * Tests the game's ink helpers against the compiled test story. ParseMetaTags reads a named knot's
 * tags into lists keyed by the int constants of a tag-types class. The story is then stepped with
 * stub external functions that record their calls. ContinueToChoices runs to each stop, where the
 * tests check the shown lines, tags and choices and which kind of wait the helpers report.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ink.Runtime;
using StoryCore.Component.Ink;
using Xunit;
using InkUtilities = StoryCore.Utilities.Ink;

namespace Tests {
	/// <summary>
	/// Reads the compiled test story (Stories/InkTest.ink) through the game's own ink helpers.
	/// </summary>
	public class InkTests {
		static Story LoadStory() {
			return new Story(File.ReadAllText(TestGame.StoryFile("InkTest.json")));
		}

		/// <summary>
		/// Trims the newline Continue leaves at the end of each line. Returns an empty list when
		/// the story cannot continue.
		/// </summary>
		static List<string> ContinueToChoices(Story story) {
			var lines = new List<string>();
			while (story.canContinue) {
				lines.Add(story.Continue().Trim());
			}
			return lines;
		}

		[Fact]
		public void SceneTagsOfMainListItsActorsScenesAndBackgrounds() {
			// A tag type with no tags in the knot still gets an empty list, as INLINE_PICTURES
			// shows.
			Dictionary<int, List<string>> data = InkUtilities.ParseMetaTags(typeof(InkSceneMetaTagTypes), "MAIN", LoadStory());

			Assert.Equal(new[] { "BOB", "ANN" }, data[InkSceneMetaTagTypes.ACTORS]);
			Assert.Equal(new[] { "CAFE" }, data[InkSceneMetaTagTypes.SCENES]);
			Assert.Equal(new[] { "street" }, data[InkSceneMetaTagTypes.BACKGROUNDS]);
			Assert.Empty(data[InkSceneMetaTagTypes.INLINE_PICTURES]);
		}

		[Fact]
		public void ActorDataKnotGivesTheActorsBubbleSettings() {
			// The actor knot's name is the actor plus INCLUDE_PATH_SUFFIX. Each color arrives as
			// four separate component strings.
			Dictionary<int, List<string>> data = InkUtilities.ParseMetaTags(typeof(InkActorMetaTagTypes), "ANN" + InkActorMetaData.INCLUDE_PATH_SUFFIX, LoadStory());

			Assert.Equal(new[] { "Ann" }, data[InkActorMetaTagTypes.ACTOR_NAME]);
			Assert.Equal(new[] { "ann_smile" }, data[InkActorMetaTagTypes.AVATAR]);
			Assert.Empty(data[InkActorMetaTagTypes.AVATAR_OPTIONS]);
			Assert.Equal(new[] { "thought" }, data[InkActorMetaTagTypes.BUBBLE_TYPE]);
			Assert.Equal(new[] { "1" }, data[InkActorMetaTagTypes.BUBBLE_FILL_RATE]);
			Assert.Equal(new[] { "1", "1", "1", "1" }, data[InkActorMetaTagTypes.BUBBLE_TEXT_COLOR]);
			Assert.Equal(new[] { "0.2", "0.4", "0.6", "1" }, data[InkActorMetaTagTypes.BUBBLE_BACKGROUND_COLOR]);
		}

		[Fact]
		public void StoryWaitsForATapThenForABlockingFunctionThenOffersRealChoices() {
			Story story = LoadStory();
			var calls = new List<string>();
			// Each stub returns null, so the story gets no value back and simply goes on.
			story.BindExternalFunctionGeneral("ChargeToll", args => { calls.Add("ChargeToll " + args[0]); return null; });
			story.BindExternalFunctionGeneral("Transition", args => { calls.Add("Transition " + args[0]); return null; });
			story.BindExternalFunctionGeneral("CompleteStory", args => { calls.Add("CompleteStory"); return null; });

			Assert.Equal(new[] { "BOB", "Hello, Alex." }, ContinueToChoices(story));
			Assert.Equal(new[] { "speech" }, story.currentTags);
			// The first stop waits for a tap, not for a blocking function.
			Assert.True(InkUtilities.WaitingForTap(story));
			Assert.False(InkUtilities.WaitingForBlockingFunction(story));

			story.ChooseChoiceIndex(0);
			Assert.Equal(new[] { "ANN", "We should go in." }, ContinueToChoices(story));
			Assert.Equal(new[] { "thought", "pause: 1" }, story.currentTags);
			// ChargeToll ran with Low on the way to this stop, and the helper now reports a wait
			// on a blocking function instead of a tap.
			Assert.Equal(new[] { "ChargeToll Low" }, calls);
			Assert.True(InkUtilities.WaitingForBlockingFunction(story));
			Assert.False(InkUtilities.WaitingForTap(story));

			story.ChooseChoiceIndex(0);
			Assert.Equal(new[] { "BOB", "Coffee or tea?" }, ContinueToChoices(story));
			Assert.False(InkUtilities.WaitingForTap(story));
			Assert.False(InkUtilities.WaitingForBlockingFunction(story));
			// Choice text keeps its ~Low suffix as written in the story.
			Assert.Equal(new[] { "Coffee~Low", "Tea" }, story.currentChoices.Select(choice => choice.text));

			story.ChooseChoiceIndex(0);
			ContinueToChoices(story);
			// Choosing Coffee adds no second ChargeToll. The call list gains only the transition
			// to CAFE and the completion.
			Assert.Equal(new[] { "ChargeToll Low", "Transition CAFE", "CompleteStory" }, calls);
			Assert.Equal("bob_grin", story.variablesState["BOB_AVATAR"]);
			Assert.Empty(story.currentChoices);
		}
	}
}
