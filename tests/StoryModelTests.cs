using System.Collections.Generic;
using System.Linq;
using StoryCore.Enums;
using StoryCore.Model;
using StoryCore.State;
using UnityCore;
using UnityCore.Model;
using UnityEngine;
using Xunit;

/// <summary>
/// The story catalogue and a story's progress, read through the asset service and the saved user
/// state as the hub reads them.
/// </summary>
[Collection("Engine")]
public class StoryModelTests
{
    private const string Catalogue = @"{
        ""stories"": [
            { ""id"": 1, ""title"": ""Ghost Train"", ""tags"": [""new""], ""sortOrder"": 2,
              ""chapters"": [ { ""ticketCost"": 1, ""variants"": [ { ""inkJSONAsset"": ""ghost_1"" } ] },
                              { ""ticketCost"": 1, ""variants"": [ { ""inkJSONAsset"": ""ghost_2"" } ] } ] },
            { ""id"": 2, ""title"": ""Office Hours"", ""tags"": [], ""sortOrder"": 1,
              ""chapters"": [ { ""ticketCost"": 1, ""variants"": [ { ""inkJSONAsset"": ""office_1"" } ] },
                              { ""ticketCost"": 1, ""variants"": [ { ""inkJSONAsset"": ""office_2"" } ] },
                              { ""ticketCost"": 2, ""gemCost"": 5, ""variants"": [ { ""inkJSONAsset"": ""office_3"" } ] } ] },
            { ""id"": 3, ""title"": ""Last Laugh"", ""tags"": [""top-pick""], ""sortOrder"": 0,
              ""chapters"": [ { ""ticketCost"": 1, ""variants"": [ { ""inkJSONAsset"": ""laugh_1"" } ] } ] }
        ],
        ""categories"": { ""Horror"": [1], ""Comedy"": [3, 2] }
    }";

    public StoryModelTests()
    {
        // Fresh state first, then the catalogue is registered under the asset name the story list
        // looks up, so the started game's asset service can serve it.
        TestGame.Fresh();
        TestGame.Resource(StoryList.ASSET_NAME + ".json", Catalogue);
        TestGame.StartGame(TestGame.Services(TestGame.Events, TestGame.Blockades, TestGame.AssetLoader, TestGame.Config, TestGame.User),
            ScriptableObject.CreateInstance<SCGameConfig>());
    }

    private static string[] Titles(IEnumerable<Story> stories)
    {
        // Titles are copied into an array so that Assert.Equal compares them in order, element by
        // element.
        return stories.Select(story => story.title).ToArray();
    }

    [Fact]
    public void StoryListAnswersIdsCategoriesAndTheStoriesTheReaderHasBegun()
    {
        StoryList list = StoryList.Get();

        Assert.Equal("Office Hours", list[2].title);
        Assert.Equal("office_3", list[2].chapters[2].variants[0].inkJSONAsset);
        Assert.Equal(5L, list[2].chapters[2].gemCost);
        Assert.Null(list[99]);
        // Comedy is listed as [3, 2], so Last Laugh comes before Office Hours.
        Assert.Equal(new[] { "Last Laugh", "Office Hours" }, Titles(list[HubCategories.Comedy]));
        Assert.Empty(list[HubCategories.MyStories]);
        // Romance has no entry in the catalogue's categories. The throw only surfaces once ToList
        // enumerates the result.
        Assert.Throws<KeyNotFoundException>(() => list[HubCategories.Romance].ToList());

        SCUser.Get().stories[1][0].AddUserInput(0L);
        SCUser.Get().stories[3][0].complete = true;

        // Beginning a chapter (story 1) or completing one (story 3) is enough to list a story
        // here. Ghost Train comes before Last Laugh, which is not sortOrder's order.
        Assert.Equal(new[] { "Ghost Train", "Last Laugh" }, Titles(StoryList.Get()[HubCategories.MyStories]));
    }

    [Fact]
    public void ProgressFollowsTheLatestSavedChapter()
    {
        Story story = StoryList.Get()[2];
        StoryData saved = SCUser.Get().stories[story.id];

        Assert.Null(story.GetLatestSavedChapterData());
        Assert.False(story.InProgress);
        Assert.Equal(0f, story.GetProgress());

        // Input alone marks the story begun but adds no progress.
        saved[0].AddUserInput(1L);
        Assert.True(story.InProgress);
        Assert.False(story.Complete);
        Assert.Equal(0f, story.GetProgress());
        Assert.Equal("0", story.GetLatestSavedChapterData().Key);

        saved[0].complete = true;
        // Progress counts completed chapters: one of Office Hours' three gives 1/3.
        Assert.Equal(1f / 3f, story.GetProgress(), 4);

        saved[1].AddUserInput(0L);
        Assert.Equal("1", story.GetLatestSavedChapterData().Key);
        // The latest saved chapter moves to "1", but progress stays 1/3 until that chapter
        // completes.
        Assert.Equal(1f / 3f, story.GetProgress(), 4);

        saved[1].complete = true;
        saved[2].complete = true;
        Assert.Equal(1f, story.GetProgress());
        Assert.True(story.Complete);
        // A finished story still counts as in progress.
        Assert.True(story.InProgress);
        // Chapter 2 has a single variant, so its index is 0.
        Assert.Equal(0, story.GetVariant(2));
    }
}
