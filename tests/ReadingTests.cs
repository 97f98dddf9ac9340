/*
 * Reads a story from start to end through the shipped game. Reading starts the services with scene
 * factories for Hub and Stage, a popup container, and a rating object kept across scenes. It then
 * loads the story manifest and the catalogue so that story 1 can be opened. Its helpers act for
 * the player: they open the pre-story popup, tap the Director, enter names and pick choice
 * buttons, each followed by a fixed number of frames. Director is reassigned each time the Stage
 * is built, so Bubbles, Choices and Line follow the current Stage. ReadingTests call Reading.Start
 * themselves, end the game in Dispose, and check saved chapter data, currencies and server vote
 * counts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Host;
using Server;
using StoryCore.Component;
using StoryCore.Component.Debuggers;
using StoryCore.Component.UI.Choices;
using StoryCore.Component.UI.Dialogue;
using StoryCore.Component.UI.Popup;
using StoryCore.Model;
using StoryCore.Service;
using StoryCore.State;
using UnityCore;
using UnityCore.Config;
using UnityCore.Service.Asset;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game started from its own data in 001_VeltaTor/Assets against the server stand-ins, with the sample
/// story "The Night Café" (id 1) served by the content server, and the Hub and Stage scenes built as they hold
/// their objects.
/// </summary>
public static class Reading
{
    /// <summary>
    /// Entry 1 of the story list, set at the end of Start.
    /// </summary>
    public static Story Story;
    /// <summary>
    /// Assigned by BuildStage on every Stage load; before the first Stage load it is null, so
    /// Bubbles and Choices cannot be used yet.
    /// </summary>
    public static Director Director;
    /// <summary>
    /// Looked up by path on each access, so it follows whichever Director the latest Stage built.
    /// </summary>
    public static Transform Bubbles { get { return Director.transform.Find("Dialogue/Bubbles"); } }
    public static ChoicesUpdater Choices { get { return Director.transform.Find("Choices").GetComponent<ChoicesUpdater>(); } }

    /// <summary>Opens a one-chapter story of tests/Stories on the Stage, its ink given as a resource.</summary>
    public static void OpenTestStory(long id, string json)
    {
        // Registers the file's text as a resource under the given name; the variant names it
        // without its extension, so "StageTest.json" becomes "StageTest".
        TestGame.Resource(json, File.ReadAllText(TestGame.StoryFile(json)));
        Chapter chapter = new Chapter { variants = new[] { new Chapter.Variant { inkJSONAsset = Path.GetFileNameWithoutExtension(json) } } };
        // Opens a one-chapter story with the given id at chapter 0; forty frames give the Stage
        // time to load and start.
        SCSceneHandler.Get().TransitionToStory(new Story { id = id, chapters = new List<Chapter> { chapter } }, 0);
        TestGame.Frames(40);
    }

    /// <summary>Starts the game's services, adds the story manifest as the Splash does and loads the catalogue.</summary>
    public static void Start(bool online = true)
    {
        // The scenes, the popup container and the rating object are all set up before StartShipped
        // starts the services.
        TestGame.Fresh(online);
        Engine.RegisterScene("Hub", () => new GameObject("Hub"));
        Engine.RegisterScene("Stage", BuildStage);
        BuildPopupContainer();
        // Kept across scene loads with DontDestroyOnLoad, so rating requests and the rating queue
        // keep working as reading moves between Hub and Stage.
        GameObject ratings = new GameObject("Ratings");
        ratings.AddComponent<RatingQueueProcessor>();
        ratings.AddComponent<RequestRating>();
        Object.DontDestroyOnLoad(ratings);

        TJGameConfig config = TestGame.GameConfig();
        // Points content downloads at the content server, which serves the catalogue bundle loaded
        // below.
        config.asset.contentDownloadURL = TestGame.Content.BaseUrl;
        TestGame.StartShipped(config);

        IAssetService assets = GlobalState.Get<IAssetService>();
        // The manifest is added and the aggregator rebuilt before the catalogue bundle is
        // requested; three frames then let the load finish before StoryList is read.
        assets.Aggregator.Add(JsonConvert.DeserializeObject<AssetManifest>(File.ReadAllText(Path.Combine(ContentServer.DefaultFolder, "StoryManifest-1.json"))));
        assets.Aggregator.Rebuild();
        assets.LoadBundleAsync("catalogue");
        TestGame.Frames(3);
        Story = StoryList.Get()[1];
    }

    /// <summary>The popup container kept across scenes, with the popups that reading shows.</summary>
    private static void BuildPopupContainer()
    {
        // One GenericPopup prefab backs types 0, 3, 115 and 116.
        GenericPopup generic = TestGame.Build<GenericPopup>(true);
        // The pre-story popup carries a JumpToChapter under "Debug", wired back to the popup; the
        // debug-tools test reads its dropdown.
        PreStoryPopup preStory = TestGame.Build<PreStoryPopup>(true, popup =>
            GameScenes.Build<JumpToChapter>("Debug", popup.transform, jump => TestGame.Serialize(jump, "preStoryPopup", popup)));
        // The end-of-story popup gets a LikeStory banner in rateStoryBanner, and the banner's
        // rateBanner field holds the banner itself. The avatar popup's avatarPrefab is the
        // GameObject of a SelectableAvatar built for it.
        TestGame.Popups(false, (0, generic), (3, generic), (115, generic), (116, generic), (100, preStory),
            (103, TestGame.Build<EndOfStoryPopup>(true, popup => TestGame.Serialize(popup, "rateStoryBanner",
                GameScenes.Build<LikeStory>("Like", popup.transform, banner => TestGame.Serialize(banner, "rateBanner", banner))))),
            (107, TestGame.Build<PlayerInputTextPopup>(true)),
            (109, TestGame.Build<PlayerInputAvatarPopup>(true, popup => TestGame.Serialize(popup, "avatarPrefab", TestGame.Build<SelectableAvatar>(true).gameObject))),
            (113, TestGame.Build<TollboothPopup>(true)),
            (117, TestGame.Build<StoryCore.Service.Popup.RatingPopup>(true)), (119, TestGame.Build<BasicPopup>(true)));
    }

    /// <summary>The Stage scene with the debug tools.</summary>
    private static void BuildStage()
    {
        // Run by the scene factory, so each Stage load builds a new Director and replaces the
        // static one.
        Director = TestGame.BuildStage();
        // The Debug object holds the ChoiceRecorder, FastForward and CompleteChapterNow tools,
        // with the new Director serialized into each director field.
        GameObject debug = GameScenes.Build<ChoiceRecorder>("Debug", Director.transform, recorder =>
        {
            TestGame.Serialize(recorder, "director", Director);
            FastForward fastForward = recorder.gameObject.AddComponent<FastForward>();
            TestGame.Serialize(fastForward, "director", Director);
            TestGame.Serialize(fastForward, "toggle", GameScenes.Build<Toggle>("toggle", recorder.transform));
            recorder.gameObject.AddComponent<CompleteChapterNow>();
        }).gameObject;
    }

    public static IPopupService Popups { get { return GlobalState.Get<IPopupService>(); } }

    public static T Popup<T>() where T : Component
    {
        // Null when no popup is current; a current popup without a T also gives null from
        // GetComponent.
        return Popups.CurrentPopup == null ? null : Popups.CurrentPopup.GameObject.GetComponent<T>();
    }

    /// <summary>The text of the last dialogue bubble, or of the one so many before it.</summary>
    public static string Line(int back = 0)
    {
        // back counts from the newest bubble: with five bubbles, Line() reads child 4 and Line(1)
        // reads child 3; a back of childCount or more is out of range.
        return Bubbles.GetChild(Bubbles.childCount - 1 - back).GetComponentInChildren<Text>().text;
    }

    /// <summary>
    /// Chapter data of story 1 in the current user's save, by chapter index.
    /// </summary>
    public static ChapterData Chapter(long index) { return SCUser.Get().stories[1][index]; }

    /// <summary>Taps until the director shows choices or a popup, then lets the last line finish typing.</summary>
    public static void TapUntilChoiceOrPopup()
    {
        // At most 40 taps, twelve frames apart; the loop stops as soon as the choices panel is
        // active or a popup is current, and returns anyway if neither happens.
        for (int i = 0; i < 40 && !Choices.gameObject.activeSelf && Popups.CurrentPopup == null; i++)
        {
            Director.Click();
            TestGame.Frames(12);
        }
        // Fifteen more frames let the last line finish typing before its text is read.
        TestGame.Frames(15);
    }

    /// <summary>The placeholder view that a popup or component keeps in its serialized field of this name.</summary>
    public static T View<T>(Component owner, string field) where T : Component
    {
        // Finds a direct child named after the field, so it only works for views built under their
        // owner with that name.
        return owner.transform.Find(field).GetComponent<T>();
    }

    /// <summary>Types into the text popup and taps its button (the popup's close, which stores the name).</summary>
    public static void EnterName(string name)
    {
        // Searches inactive children too, so the field is found even when it is not active.
        Popups.CurrentPopup.GameObject.GetComponentInChildren<InputField>(true).text = name;
        Popups.CurrentPopup.Close();
        // Five frames let the popup close and the story take up the entered name.
        TestGame.Frames(5);
    }

    /// <summary>Reads chapter 1 up to its toll: the name, then the given choices.</summary>
    public static void PlayToToll(string name, int order = 0, int door = 0)
    {
        // Each tap run stops at the next prompt: the name popup, the first choice, the second
        // choice, and then the toll popup, which the tests close or pay.
        Read();
        TapUntilChoiceOrPopup();
        EnterName(name);
        TapUntilChoiceOrPopup();
        Choose(order);
        TapUntilChoiceOrPopup();
        Choose(door);
        TapUntilChoiceOrPopup();
    }

    public static string[] ChoiceLabels()
    {
        // Labels come in hierarchy order, so index i matches the button that Choose(i) selects.
        return Choices.GetComponentsInChildren<ChoiceButton>().Select(b => b.GetComponentInChildren<Text>().text).ToArray();
    }

    public static void Choose(int index)
    {
        // Twenty frames let the choice resolve, or let a cost popup appear.
        Choices.GetComponentsInChildren<ChoiceButton>()[index].Select();
        TestGame.Frames(20);
    }

    /// <summary>Opens the pre-story popup of the sample story as a Hub story button does.</summary>
    public static PreStoryPopup OpenStory()
    {
        // Each call adds a new button object, which is not removed afterwards.
        LaunchPreStory launch = new GameObject("Story Button").AddComponent<LaunchPreStory>();
        launch.SetStory(Story);
        launch.Launch();
        TestGame.Frames(3);
        return Popup<PreStoryPopup>();
    }

    /// <summary>Unlocks the next chapter from the pre-story popup and lets the Stage load.</summary>
    public static void Read(System.Action<PreStoryPopup> button = null)
    {
        // Unlock is the default action; callers pass another, such as Continue, for a chapter
        // already unlocked.
        PreStoryPopup popup = OpenStory();
        (button ?? (p => p.Unlock()))(popup);
        TestGame.Frames(40);
    }
}

[Collection("Engine")]
public class ReadingTests : System.IDisposable
{
    /// <summary>
    /// Every test starts the game itself through Reading.Start (one of them offline), so only the
    /// teardown is shared.
    /// </summary>
    public void Dispose() { TestGame.End(); }

    /// <summary>
    /// Throws when no popup is current, so it is read only where a popup is expected.
    /// </summary>
    private static string Title { get { return Reading.Popups.CurrentPopup.PopupConfig.title; } }

    /// <summary>
    /// Counts come from the server's votes.json; a missing file reads as "{}" and a missing key as
    /// 0.
    /// </summary>
    private static long Votes(string key)
    {
        string file = Path.Combine(GameServer.Folder, "votes.json");
        var votes = JsonConvert.DeserializeObject<Dictionary<string, long>>(File.Exists(file) ? File.ReadAllText(file) : "{}");
        return votes.TryGetValue(key, out long count) ? count : 0;
    }

    [Fact]
    public void OpeningAStoryShowsOfflineOrThePreStoryPopupWhoseUnlockPaysCountsTheReadAndOpensTheStage()
    {
        // Offline, opening the story shows the Offline popup instead of the pre-story popup.
        Reading.Start(online: false);
        Reading.OpenStory();
        Assert.Equal("Offline", Title);
        Reading.Popups.CurrentPopup.Close();

        // Once the network is reachable, the same call reaches the pre-story popup.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        PreStoryPopup popup = Reading.OpenStory();
        Assert.Equal("Chapter 1 of 2", Reading.View<Text>(popup, "chapterText").text);
        Assert.Equal("1", Reading.View<Text>(popup, "ticketCostText").text);
        Assert.True(popup.transform.Find("readButton").gameObject.activeSelf);

        // The unlock costs the shown 1 ticket and leaves 2. It records one read of chapter 0,
        // locally and as the server vote "1_CH0_READ_COUNT", and opens the Stage at the first
        // line.
        popup.Unlock();
        TestGame.Frames(40);
        Assert.Equal("Stage", SceneManager.GetActiveScene().name);
        Assert.Equal(2L, SCUser.Get().purchasables.tickets.quantity);
        Assert.Equal(1L, SCUser.Get().stories[1].reads[0]);
        Assert.Equal(1L, Votes("1_CH0_READ_COUNT"));
        Assert.Equal("Welcome to the Night Café. We only open after midnight.", Reading.Line());
    }

    [Fact]
    public void UnlockWithoutTicketsShowsTheOutOfTicketsPopupAndStaysInTheHub()
    {
        Reading.Start();
        // With no tickets, Read's default Unlock cannot pay.
        SCUser.Get().purchasables.tickets.quantity = 0;
        Reading.Read();
        // The read count stays 0 and the Stage never loads.
        Assert.Equal(115, Reading.Popups.CurrentPopup.PopupConfig.Type);
        Assert.Equal("More Tickets?", Title);
        Assert.Equal(0L, SCUser.Get().stories[1].reads[0]);
        Assert.NotEqual("Stage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RestartOfAFinishedStoryCountsTheReadOfTheFirstChapter()
    {
        Reading.Start();
        // With both chapters complete, opening the story shows the "To Be Continued..." popup
        // rather than the pre-story popup.
        Reading.Chapter(0).complete = true;
        Reading.Chapter(1).complete = true;
        Reading.OpenStory();
        Assert.Equal("To Be Continued...", Title);
        Reading.Popups.CurrentPopup.Close();

        // The pre-story popup is then enqueued directly; for a finished story it hides the read
        // button, and Restart is used instead.
        Reading.Popups.Enqueue(new StoryCore.Service.Popup.Config.PreStoryPopupConfig { Story = Reading.Story });
        TestGame.Frames(2);
        PreStoryPopup popup = Reading.Popup<PreStoryPopup>();
        Assert.False(popup.transform.Find("readButton").gameObject.activeSelf);
        // Restart counts one read of chapter 0, leaves reads[2] at 0, clears chapter 1's
        // completion and opens at the first line.
        popup.Restart();
        TestGame.Frames(40);
        Assert.Equal(1L, SCUser.Get().stories[1].reads[0]);
        Assert.Equal(0L, SCUser.Get().stories[1].reads[2]);
        Assert.False(Reading.Chapter(1).complete);
        Assert.Equal("Welcome to the Night Café. We only open after midnight.", Reading.Line());
    }

    [Fact]
    public void ReadingAChapterPlaysTheLinesTakesTheNameAndSavesEachChoiceAndTheVariables()
    {
        Reading.Start();
        Reading.Read();
        // One tap and twenty frames advance to the second line.
        Reading.Director.Click();
        TestGame.Frames(20);
        Assert.Equal("A café that opens at midnight? Strange.", Reading.Line());

        Reading.TapUntilChoiceOrPopup();
        Assert.Equal("What is your name?", Reading.View<Text>(Reading.Popup<PlayerInputTextPopup>(), "prompt").text);
        int blocked = 0;
        // Counts taps made while the name popup blocks input; the single click below must raise
        // exactly one InputWhileBlockedEvent.
        GlobalState.Get<UnityCore.Service.Event.IEventService>().AddEventHandler<StoryCore.Event.InputWhileBlockedEvent>(() => blocked++);
        Reading.Director.Click();
        Assert.Equal(1, blocked);

        Reading.EnterName("Zoe");
        Reading.TapUntilChoiceOrPopup();
        Assert.Equal(new[] { "Just a coffee, please.", "The midnight cake" }, Reading.ChoiceLabels());
        Assert.Equal("Nice to meet you, Zoe. What can I get you?", Reading.Line());

        Reading.Choose(0);
        Reading.TapUntilChoiceOrPopup();
        Assert.Equal(new[] { "Ask about the door", "Drink quietly" }, Reading.ChoiceLabels());
        // Saved inputs may hold ints or longs, so ints are widened to long before comparing; the
        // entered name sits among them as a string.
        Assert.Equal(new List<object> { 0L, "Zoe", 0L }, Reading.Chapter(0).inputs.Select(i => i is int n ? (long)n : i).ToList());
        // The variable is saved with a leading "^" before the name.
        Assert.Equal("^Zoe", Reading.Chapter(0).variables["player_name"]);
    }

    [Fact]
    public void PremiumChoiceShowsItsGemCostAndCostsGemsOrShowsTheOutOfGemsPopup()
    {
        Reading.Start();
        Reading.Read();
        Reading.TapUntilChoiceOrPopup();
        Reading.EnterName("Zoe");
        Reading.TapUntilChoiceOrPopup();
        // The second choice is the premium one; its premiumPrice view shows the gem cost.
        ChoiceButton cake = Reading.Choices.GetComponentsInChildren<ChoiceButton>()[1];
        Assert.Equal("5", Reading.View<Text>(cake, "premiumPrice").text);

        // Three gems is below the cost of 5, so the choice is refused with the out-of-gems popup
        // and no input is recorded: the count stays at 2.
        SCUser.Get().purchasables.gems.quantity = 3;
        Reading.Choose(1);
        Assert.Equal("More Gems?", Title);
        Assert.Equal(2, Reading.Chapter(0).inputs.Count);
        Reading.Popups.CurrentPopup.Close();
        // After that popup closes, the choices are still on screen for another try.
        TestGame.Frames(10);
        Assert.True(Reading.Choices.gameObject.activeSelf);

        // With 10 gems the same choice goes through and costs 5, leaving 5.
        SCUser.Get().purchasables.gems.quantity = 10;
        Reading.Choose(1);
        Assert.Equal(5L, SCUser.Get().purchasables.gems.quantity);
        Reading.TapUntilChoiceOrPopup();
        // Line(1) reads the bubble before the newest one.
        Assert.Equal("Good choice. Nobody has ordered it in years.", Reading.Line(1));
    }

    [Fact]
    public void ReplayRestoresTheSavedInputsWithoutPopupsOrChargesAndGoesOnWhereThePlayerLeft()
    {
        Reading.Start();
        // Reaches the toll with the premium order, which spends 5 gems; closing the toll then
        // leaves the Stage.
        Reading.PlayToToll("Zoe", order: 1, door: 0);
        Reading.Popups.CurrentPopup.Close();
        TestGame.Frames(20);
        Assert.Equal(5L, SCUser.Get().purchasables.gems.quantity);

        PreStoryPopup popup = Reading.OpenStory();
        // A started chapter shows the continue button on the pre-story popup.
        Assert.True(popup.transform.Find("continueButton").gameObject.activeSelf);
        // Continuing replays the saved inputs. The gem count stays at 5, no name or cost popup
        // appears, the earlier line is among the bubbles, and the story stops again at the toll.
        popup.Continue();
        TestGame.Frames(40);
        Assert.Equal(5L, SCUser.Get().purchasables.gems.quantity);
        // Widened as in the reading test; the list holds the replayed inputs in order.
        Assert.Equal(new List<object> { 0L, "Zoe", 1L, 0L, 0L }, Reading.Chapter(0).inputs.Select(i => i is int n ? (long)n : i).ToList());
        Assert.Contains("I'm Zoe.", Enumerable.Range(0, Reading.Bubbles.childCount).Select(i => Reading.Line(i)));
        Assert.Equal(true, Reading.Chapter(0).variables["ordered_cake"]);
        Assert.Equal("The back room is for regulars only. Regulars pay their way.", Reading.Line());
        Assert.NotNull(Reading.Popup<TollboothPopup>());
    }

    [Fact]
    public void TollShowsItsTicketCostClosingReturnsToTheHubAndASubscriberPassesFree()
    {
        Reading.Start();
        Reading.PlayToToll("Zoe");
        // The toll's ticketCost view shows a price of 1 ticket.
        Assert.Equal("1", Reading.View<Text>(Reading.Popup<TollboothPopup>(), "ticketCost").text);
        // Closing the toll without paying returns to the Hub.
        Reading.Popups.CurrentPopup.Close();
        TestGame.Frames(20);
        Assert.Equal("Hub", SceneManager.GetActiveScene().name);

        // A subscriber continues past the toll with no popup. Tickets stay at 2 after the unlock's
        // 1, and the toll counts as paid once.
        SCUser.Get().subscribed = true;
        Reading.Read(p => p.Continue());
        Assert.Null(Reading.Popups.CurrentPopup);
        Assert.Equal(2L, SCUser.Get().purchasables.tickets.quantity);
        Assert.Equal(1L, Reading.Chapter(0).tollsPaid);
        Assert.Equal("But for you I will make an exception tonight.", Reading.Line());
    }

    [Fact]
    public void PlayerInputKeepsTheInkValueForAnEmptyName()
    {
        Reading.Start();
        Reading.Read();
        Reading.TapUntilChoiceOrPopup();
        // The popup's placeholder shows the ink's own value for the name.
        Assert.Equal("Sam", ((Text)Reading.Popups.CurrentPopup.GameObject.GetComponentInChildren<InputField>(true).placeholder).text);
        // An empty entry keeps that value, both in the dialogue and as the saved input.
        Reading.EnterName("");
        Reading.TapUntilChoiceOrPopup();
        Assert.Equal("Nice to meet you, Sam. What can I get you?", Reading.Line());
        Assert.Equal("Sam", Reading.Chapter(0).inputs[1]);
    }

    [Fact]
    public void TheChapterEndLeadsThroughTheRatingPromptToTheNextChapterWhichReadsTheSavedNameAndAsksForAPortrait()
    {
        Reading.Start();
        Reading.PlayToToll("Zoe");
        // Paying the toll takes its 1 ticket, leaving 1, and counts one toll paid.
        Reading.Popup<TollboothPopup>().Pay();
        TestGame.Frames(5);
        Assert.Equal(1L, SCUser.Get().purchasables.tickets.quantity);
        Assert.Equal(1L, Reading.Chapter(0).tollsPaid);
        Reading.TapUntilChoiceOrPopup();
        EndOfStoryPopup end = Reading.Popup<EndOfStoryPopup>();
        // The chapter end marks the chapter complete; with a second chapter left, the end popup
        // offers continue.
        Assert.True(Reading.Chapter(0).complete);
        Assert.True(end.transform.Find("continueButton").gameObject.activeSelf);
        // Liking through the end popup's banner sets the story's liked flag.
        end.GetComponentInChildren<LikeStory>().Like();
        Assert.True(SCUser.Get().stories[1].liked);

        int placement = -1;
        // Keeps the type of the latest PlacementRequestEvent, which is checked once the next
        // chapter opens.
        GlobalState.Get<UnityCore.Service.Event.IEventService>().AddEventHandler<UnityCore.Service.Placement.Events.PlacementRequestEvent>(e => placement = e.Type);
        // Affirming the end popup leads to the pre-story popup of the second chapter.
        end.Affirmative();
        TestGame.Frames(5);
        PreStoryPopup next = Reading.Popup<PreStoryPopup>();
        Assert.Equal("Chapter 2 of 2", Reading.View<Text>(next, "chapterText").text);

        // With the spend the config asks for, the unlock's placement shows the rating prompt over the
        // pre-story popup; once it is answered, the chapter opens.
        SCUser.Get().statistics.gemsSpent = UnityCore.Model.UnityCoreConfig.Get().appRating.minimumSoftCurrencySpent;
        SCUser.Get().statistics.ticketsSpent = UnityCore.Model.UnityCoreConfig.Get().appRating.minimumHardCurrencySpent;
        // GoNegative brings popup type 119, and only after it closes does the Stage load. By then
        // placement type 2 has been recorded and the last ticket spent.
        next.Unlock();
        TestGame.Frames(5);
        Reading.Popup<StoryCore.Service.Popup.RatingPopup>().GoNegative();
        TestGame.Frames(5);
        Assert.Equal(119, Reading.Popups.CurrentPopup.PopupConfig.Type);
        Reading.Popups.CurrentPopup.Close();
        TestGame.Frames(40);
        Assert.Equal(2, placement);
        Assert.Equal(0L, SCUser.Get().purchasables.tickets.quantity);
        Assert.Equal("This is the back room, Zoe.", Reading.Line());

        // It asks for a portrait among the avatars that its tags name, and keeps the one picked.
        Reading.TapUntilChoiceOrPopup();
        // The second choice leads to the portrait question.
        Reading.Choose(1);
        Reading.TapUntilChoiceOrPopup();
        PlayerInputAvatarPopup portrait = Reading.Popup<PlayerInputAvatarPopup>();
        SelectableAvatar[] avatars = portrait.GetComponentsInChildren<SelectableAvatar>();
        // Only the avatars that the tags name are offered, in this order.
        Assert.Equal(new[] { "me_avatar", "alex_avatar" }, avatars.Select(a => a.Avatar.sprite.name));
        Assert.True(portrait.transform.Find("confirmButton").gameObject.activeSelf);
        // The second avatar is picked; closing the popup saves its sprite name as input 2 and as
        // player_avatar with the "^" prefix.
        avatars[1].Select();
        portrait.Close();
        TestGame.Frames(30);
        Assert.Equal("alex_avatar", Reading.Chapter(1).inputs[2]);
        Assert.Equal("^alex_avatar", Reading.Chapter(1).variables["player_avatar"]);
        Reading.TapUntilChoiceOrPopup();
        // The last chapter's end popup has no continue button and shows the end-of-content text.
        end = Reading.Popup<EndOfStoryPopup>();
        Assert.False(end.transform.Find("continueButton").gameObject.activeSelf);
        Assert.Equal("You've reached the end (for now). Check back later for more chapters!", Reading.View<Text>(end, "mainText").text);
    }

    [Fact]
    public void ALikeWaitsInTheQueueWhileTheServerIsUnreachableAndLeavesItWhenTheConnectionReturns()
    {
        Reading.Start();
        Reading.Read();
        // Completing the story at once brings the end popup with its like banner.
        Reading.Director.CompleteStory();
        TestGame.Frames(3);
        // With the game server offline, the like waits in the user's ratings queue and is not
        // counted.
        GameServer.Instance.Online = false;
        Reading.Popup<EndOfStoryPopup>().GetComponentInChildren<LikeStory>().Like();
        TestGame.Frames(3);
        Assert.Equal(new List<object> { "1_LIKE_COUNT" }, SCUser.Get().ratings.ratingsQueue);
        Assert.Equal(0L, Votes("1_LIKE_COUNT"));

        // Back online, the queue processor from Start sends it within three frames: the queue
        // empties and the vote is counted.
        GameServer.Instance.Online = true;
        TestGame.Frames(3);
        Assert.Empty(SCUser.Get().ratings.ratingsQueue);
        Assert.Equal(1L, Votes("1_LIKE_COUNT"));
    }

    [Fact]
    public void DebugToolsFastForwardJumpBackToAChoiceCompleteTheChapterJumpToAChapterAndResetAllStories()
    {
        Reading.Start();
        Reading.Read();
        Transform debug = Reading.Director.transform.Find("Debug");
        FastForward fastForward = debug.GetComponent<FastForward>();
        Toggle toggle = Reading.View<Toggle>(fastForward, "toggle");
        // Both the toggle's state and ProcessToggle are set, so the view and the tool agree.
        toggle.isOn = true;
        fastForward.ProcessToggle(true);
        // Fast forward advances the lines by itself until the name popup stops it.
        TestGame.Frames(60);
        Assert.NotNull(Reading.Popup<PlayerInputTextPopup>());
        Reading.EnterName("Zoe");
        TestGame.Frames(60);
        // After the name it runs on to the first choice, where the toggle is found off.
        Assert.True(Reading.Choices.gameObject.activeSelf);
        Assert.False(toggle.isOn);

        // Completes chapter 1 at once and shows its end popup.
        debug.GetComponent<CompleteChapterNow>().Complete();
        TestGame.Frames(3);
        Assert.True(Reading.Chapter(0).complete);
        Reading.Popup<EndOfStoryPopup>().Affirmative();
        TestGame.Frames(3);
        PreStoryPopup popup = Reading.Popup<PreStoryPopup>();
        // The JumpToChapter dropdown lists one option per chapter; Continue(1) opens the second
        // chapter by index.
        Assert.Equal(new[] { "Chapter 1", "Chapter 2" }, Reading.View<Dropdown>(popup.GetComponentInChildren<JumpToChapter>(), "dropdown").options.Select(o => o.text));
        popup.Continue(1);
        TestGame.Frames(40);
        Assert.Equal("This is the back room, Zoe.", Reading.Line());

        // Stories/StageTest.ink: two taps, then a choice.
        Reading.OpenTestStory(41, "StageTest.json");
        Reading.TapUntilChoiceOrPopup();
        Reading.Choose(1);
        // These inputs are compared as boxed ints without widening, so each saved entry must be an
        // int for Assert.Equal to match.
        Assert.Equal(new List<object> { 0, 0, 1 }, SCUser.Get().stories[41][0].inputs);
        ChoiceRecorder recorder = Reading.Director.transform.Find("Debug").GetComponent<ChoiceRecorder>();
        // The recorder's dropdown holds a heading option followed by each choice made;
        // JumpToChoice(1) picks that choice's entry, drops the input made there and shows the
        // choice again.
        Assert.Equal(new[] { "-- Jump To Previous Choice --", "Coffee or tea?" }, Reading.View<Dropdown>(recorder, "dropdown").options.Select(o => o.text));
        recorder.JumpToChoice(1);
        TestGame.Frames(40);
        Assert.Equal(new List<object> { 0, 0 }, SCUser.Get().stories[41][0].inputs);
        Assert.Equal(new[] { "Coffee", "Tea" }, Reading.ChoiceLabels());

        // Resetting every story removes story 1's save and returns to the Hub.
        new GameObject("Debug Popup").AddComponent<ResetAllStories>().Reset();
        TestGame.Frames(20);
        Assert.False(SCUser.Get().stories.HasData(1, out StoryData data));
        Assert.Equal("Hub", SceneManager.GetActiveScene().name);
    }
}
