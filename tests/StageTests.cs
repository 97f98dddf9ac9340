/*
 * Tests of the story stage in virtual time: the constructor calls TestGame.Fresh, registers the
 * compiled StageTest story as a resource and starts the game with a stage config, then each test
 * builds the objects it needs, advances frames with TestGame.Frames and asserts on what the scene
 * holds. Small helpers find bubbles and choices by path under the director. Two tests call members
 * directly instead: a non-public fade method through reflection, and an ink runtime story bound to
 * a handler.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using StoryCore.Component;
using StoryCore.Component.Ink;
using StoryCore.Event;
using StoryCore.Event.Stage.Actor;
using StoryCore.Component.UI.Choices;
using StoryCore.Component.UI.Dialogue;
using StoryCore.Model;
using StoryCore.State;
using UnityCore;
using UnityCore.Config;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Director reading a compiled story (Stories/StageTest.ink) on a Stage built as the Stage
/// scene holds it: VeltaTor's stage manager, scenes, actors and dialogue handler.
/// </summary>
[Collection("Engine")]
public class StageTests
{
    private Director director;
    private Transform bubbles;
    private ChoicesUpdater choices;

    /// <summary>
    /// xUnit builds a new instance for each Fact, so this setup runs before every test; the Engine
    /// collection runs these tests one at a time with others sharing the engine's static state.
    /// </summary>
    public StageTests()
    {
        TestGame.Fresh();
        TestGame.Resource("StageTest.json", File.ReadAllText(TestGame.StoryFile("StageTest.json")));
        SCGameConfig config = ScriptableObject.CreateInstance<SCGameConfig>();
        // FromJsonOverwrite sets only the fields named here, forceDeleteSavedData and an empty
        // choices object; every other config field keeps its default.
        JsonUtility.FromJsonOverwrite("{\"stage\":{\"forceDeleteSavedData\":false,\"choices\":{}}}", config);
        TestGame.StartGame(TestGame.Services(TestGame.Events, TestGame.Blockades, TestGame.AssetLoader, TestGame.Config, TestGame.Updates,
            TestGame.SceneHandler, TestGame.User), config);
    }

    /// <summary>The Stage scene's objects, with the director set to read this story.</summary>
    private void BuildStage(Story story)
    {
        director = TestGame.BuildStage();
        // BuildStage ticks no frame itself, so callers tick frames after it for the director to
        // play this story.
        TestGame.Serialize(director, "defaultStoryData", story);
        bubbles = director.transform.Find("Dialogue/Bubbles");
        choices = director.transform.Find("Choices").GetComponent<ChoicesUpdater>();
    }

    private GameObject Bubble(int index)
    {
        // Bubbles are read by their order under Dialogue/Bubbles; the test expects one child per
        // spoken line, in order.
        return bubbles.GetChild(index).gameObject;
    }

    private static string TextOf(GameObject bubble)
    {
        // GetComponentInChildren returns the first Text found, so each bubble is expected to hold
        // its line in a single Text.
        return bubble.GetComponentInChildren<Text>().text;
    }

    private static TextAnchor SideOf(GameObject bubble)
    {
        // The side is read from the layout group's alignment: UpperLeft for a bubble on the left,
        // UpperRight for one on the right.
        return bubble.GetComponent<HorizontalLayoutGroup>().childAlignment;
    }

    [Fact]
    public void DirectorPlaysTheStoryThroughTheActorsBubblesAPauseAndTheChoices()
    {
        // The variant's asset name matches the StageTest.json resource registered in the
        // constructor.
        Story story = new Story
        {
            id = 40,
            chapters = new List<Chapter> { new Chapter { variants = new[] { new Chapter.Variant { inkJSONAsset = "StageTest" } } } }
        };
        BuildStage(story);
        TestGame.Frames(5);

        // MAIN and its child scene CAFE, with one actor per name and one background per name.
        Transform main = director.transform.Find("MAIN");
        Assert.True(main.gameObject.activeSelf);
        Assert.False(director.transform.Find("CAFE").gameObject.activeSelf);
        Assert.NotNull(main.Find("BOB").GetComponent<TJInkActor>());
        Assert.NotNull(main.Find("ANN").GetComponent<TJInkActor>());
        Assert.True(main.Find("street").gameObject.activeSelf);
        Assert.False(main.Find("night").gameObject.activeSelf);

        // The speaker line makes BOB the speaker, and his line reaches his bubble on the left.
        Assert.Equal(1, bubbles.childCount);
        Assert.Equal("Hello there.", TextOf(Bubble(0)));
        Assert.Equal(TextAnchor.UpperLeft, SideOf(Bubble(0)));
        Assert.Equal(new Color(0, 0, 0, 1), Bubble(0).GetComponentInChildren<Text>().color);

        // A tap goes on; ANN's speaker line holds the story for its 2 second pause.
        director.Click();
        TestGame.Frames(10);
        Assert.Equal(1, bubbles.childCount);
        // After ten frames the pause still holds the story at one bubble; fifteen more frames must
        // carry it past the 2 second pause.
        TestGame.Frames(15);
        Assert.Equal(2, bubbles.childCount);
        GameObject annBubble = Bubble(1);
        Assert.Equal(TextAnchor.UpperRight, SideOf(annBubble));
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1), annBubble.GetComponent<Image>().color);

        // Her line types itself out; a tap while it types fills it at once.
        Assert.NotEqual("We should go in.", TextOf(annBubble));
        // No frame is ticked between the tap and the check, so the fill must happen inside Click.
        director.Click();
        Assert.Equal("We should go in.", TextOf(annBubble));

        // The next tap sets ANN_DISPLAY_ON_RIGHT to false, which moves her bubble to the left,
        // and BOB's question brings the choices to the ChoicesUpdater.
        director.Click();
        TestGame.Frames(5);
        Assert.Equal(TextAnchor.UpperLeft, SideOf(annBubble));
        Assert.Equal("Coffee or tea?", TextOf(Bubble(2)));
        Assert.True(choices.gameObject.activeSelf);
        ChoiceButton[] buttons = choices.GetComponentsInChildren<ChoiceButton>();
        Assert.Equal(new[] { "Coffee", "Tea" }, buttons.Select(b => b.GetComponentInChildren<Text>().text).ToArray());
    }

    [Fact]
    public void AnActorReadsDecimalsWithAPointOnAnyDeviceAndTagsWithSpacesAround()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma, so tags like "0.5" read by the current culture would
        // come out wrong; the finally restores the culture for later tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            BuildStage(new Story
            {
                id = 40,
                chapters = new List<Chapter> { new Chapter { variants = new[] { new Chapter.Variant { inkJSONAsset = "StageTest" } } } }
            });
            TestGame.Frames(5);
            TJInkActor ann = director.transform.Find("MAIN/ANN").GetComponent<TJInkActor>();
            Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1), ann.Data[InkActorMetaTagTypes.BUBBLE_BACKGROUND_COLOR]);

            // A speaker line's tags: a bubble type with spaces around it, a fill rate and a pause with decimals.
            List<float> pauses = new List<float>();
            GlobalState.Get<IEventService>().AddEventHandler<DramaticPauseEvent>(e => pauses.Add(e.DurationInSeconds));
            // The tags are dispatched directly, with " speech " padded by spaces, to check that
            // they are trimmed and parsed.
            GlobalState.Get<IEventService>().Dispatch(new SpeakerChangeEvent("ANN", new List<string> { " speech ", "fillRate: 0.5", "pause: 1.5" }));
            Assert.Equal(new[] { 1.5f }, pauses);
            Assert.Equal(0.5f, ann.GetCurrentFillRatePerSecond());
            Assert.Equal(DialogueBubbleType.Speech, ann.GetCurrentBubbleType());
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void AFadeEndsBeforeItsCallbackSoTheCallbackMayStartTheNextFade()
    {
        TJStageManager stage = new GameObject("Stage").AddComponent<TJStageManager>();
        Image overlay = new GameObject("Overlay").AddComponent<Image>();
        overlay.color = new Color(0, 0, 0, 0);
        TestGame.Serialize(stage, "transitionOverlay", overlay);
        MethodInfo fade = typeof(StageManager).GetMethod("FadeTransitionOverlay", BindingFlags.Instance | BindingFlags.NonPublic);
        // The second fade goes back to alpha 0 with no callback; it runs as the first fade's
        // callback, so the test passes only if a fade may start once the previous one has ended.
        System.Action fadeBackIn = () => fade.Invoke(stage, new object[] { 0.5f, 0f, null });

        fade.Invoke(stage, new object[] { 0.5f, 1f, fadeBackIn });
        TestGame.Frames(15);
        // Alpha back at 0 and the scene-change blockade lifted show that both fades finished.
        Assert.Equal(0f, overlay.color.a);
        Assert.False(GlobalState.Get<IBlockadeService>().IsBlocked(BlockadeType.SceneChange));
    }

    /// <summary>
    /// Records the arguments ChargeToll receives, so the test can check how the array parameter was
    /// filled.
    /// </summary>
    private sealed class Tolls : IInkbound
    {
        public readonly List<string> Tiers = new List<string>();

        public void OnInkStoryInitialized(InkStoryInitializedEvent gameEvent) { }

        [InkExternalFunction("ChargeToll")]
        public void ChargeToll(string[] tiers) { Tiers.AddRange(tiers); }
    }

    [Fact]
    public void AnExternalFunctionWhoseLastParameterIsAnArrayTakesTheRemainingArgumentsAsStrings()
    {
        Ink.Runtime.Story story = new Ink.Runtime.Story(File.ReadAllText(TestGame.StoryFile("InkTest.json")));
        // Transition and CompleteStory are bound to do nothing, so only ChargeToll is under test.
        story.BindExternalFunctionGeneral("Transition", args => null);
        story.BindExternalFunctionGeneral("CompleteStory", args => null);
        Tolls tolls = new Tolls();
        new InkExternalFunctionHandler(story).RegisterExternalFunctions(tolls);

        while (story.canContinue) story.Continue();
        // The first choice leads to the ChargeToll call, expected to pass the single tier "Low".
        story.ChooseChoiceIndex(0);
        while (story.canContinue) story.Continue();
        Assert.Equal(new[] { "Low" }, tolls.Tiers);
    }
}
