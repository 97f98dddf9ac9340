/*
 * Checks the shipped game's popup and service jobs from the outside. Each test builds popup
 * prefabs and launcher components before TestGame.StartShipped starts the services, then acts as
 * the player does by calling a launcher or a popup button and reading what is shown.
 * ServiceJobs.Shown gives the texts of the current popup, and Follow hooks a ToggleOnStateChange's
 * serialized enable and disable events to record every state it shows. The tests cover popup queue
 * order, the connection blockade and the no-connection fallback, menu popups, web pages, a
 * cancelled social login, video placements and the rating prompt. Each test starts online in the
 * constructor and ends the game in Dispose.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using gs;
using Host;
using IronSourceSDK;
using StoryCore.Component.Debuggers;
using StoryCore.Component.UI.Layout;
using StoryCore.Component.UI.Popup;
using StoryCore.Enums;
using StoryCore.Event;
using StoryCore.State;
using UnityCore;
using UnityCore.Component;
using UnityCore.Config;
using UnityCore.Model;
using UnityCore.Service;
using UnityCore.Service.Analytics.Events;
using UnityCore.Service.Blockade;
using UnityCore.Service.Connection;
using UnityCore.Service.Event;
using UnityCore.Service.Facebook;
using UnityCore.Service.Placement;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Popup.Events;
using UnityCore.Service.Popup.Popups;
using UnityCore.Service.Scene;
using UnityCore.Service.Transform;
using UnityCore.State;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VeltaTor.Components.UI.Popup;
using Xunit;
using RatingPopup = StoryCore.Service.Popup.RatingPopup;
using StoryPopupType = StoryCore.Service.Popup.PopupType;

public static class ServiceJobs
{
    /// <summary>The texts of the popup shown now.</summary>
    public static string[] Shown()
    {
        IPopup popup = GlobalState.Get<IPopupService>().CurrentPopup;
        // Empty when no popup is current; otherwise the active Text components in hierarchy order,
        // so tests compare texts by position.
        return popup == null ? new string[0] : popup.GameObject.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
    }
}

[Collection("Engine")]
public class ServiceJobsTests : System.IDisposable
{
    public ServiceJobsTests() { TestGame.Fresh(online: true); }

    public void Dispose() { TestGame.End(); }

    /// <summary>Records each state a ToggleOnStateChange shows, through its serialized events.</summary>
    private static void Follow(UnityCore.Component.ToggleOnStateChange toggle, List<bool> states)
    {
        // The fields are read from ToggleOnStateChange itself, since reflection on a derived type
        // does not return a base class's private fields; First throws if either field is missing.
        // Listeners go straight onto the serialized UnityEvents, recording true on enable and
        // false on disable.
        FieldInfo[] events = typeof(UnityCore.Component.ToggleOnStateChange).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
        ((UnityEngine.Events.UnityEvent)events.First(f => f.Name == "onEnable").GetValue(toggle)).AddListener(() => states.Add(true));
        ((UnityEngine.Events.UnityEvent)events.First(f => f.Name == "onDisable").GetValue(toggle)).AddListener(() => states.Add(false));
    }

    [Fact]
    public void PopupsQueueInFrontAndConnectivityRequiringPopupsFallBackWhileTheConnectionBlockadeFollowsThePing()
    {
        // The WEB_VIEW entry gives the offline case a config that requires connectivity, to be
        // turned into the no-connection popup.
        PopupContainer container = TestGame.Popups(true,
            (PopupType.GENERIC, TestGame.Build<GenericPopup>(true)),
            (PopupType.NO_CONNECTION, TestGame.Build<GenericPopup>(true)),
            (PopupType.WEB_VIEW, TestGame.Build<WebViewPopup>(true)));
        GameObject app = new GameObject("App");
        // The app root's Blocker is set to the Connection blockade type, and the debug blocker
        // works through it.
        TestGame.Serialize(app.AddComponent<Blocker>(), "blockadeType", BlockadeType.Connection);
        app.AddComponent<RegisteredTransform>();
        ConnectionBlocker debugBlocker = TestGame.Build<ConnectionBlocker>();
        ConnectionUpdater updater = new GameObject("Online").AddComponent<ConnectionUpdater>();
        List<bool> online = new List<bool>();
        // The updater is followed before start, so its first state is recorded too.
        Follow(updater, online);
        TestGame.StartShipped();
        IPopupService popups = GlobalState.Get<IPopupService>();
        IBlockadeService blockades = GlobalState.Get<IBlockadeService>();
        IConnectionService connection = GlobalState.Get<IConnectionService>();
        Assert.True(connection.Connected);

        List<string> displayed = new List<string>();
        GlobalState.Get<IEventService>().AddEventHandler<PopupDisplayedEvent>(e => displayed.Add(e.PopupConfig.title));

        // One popup at a time behind the overlay, by priority; a config queued in front goes first and
        // the popup it hid comes back after it.
        popups.Enqueue(new GenericPopupConfig { title = "A" });
        popups.Enqueue(new GenericPopupConfig { title = "Low", Priority = PopupPriority.Low });
        popups.Enqueue(new GenericPopupConfig { title = "High", Priority = PopupPriority.High });
        Assert.True(container.IsActive && popups.Showing && blockades.IsBlocked(BlockadeType.Input));
        // Front goes ahead while A shows: it is displayed at once, and A goes back into the queue.
        popups.EnqueueInFront(new GenericPopupConfig { title = "Front" });
        // Each round waits a frame and closes the current popup: Front, then High, then the
        // returning A, after which Low shows.
        for (int i = 0; i < 3; i++)
        {
            TestGame.Frames(1);
            popups.CurrentPopup.Close();
        }
        TestGame.Frames(1);
        Assert.Equal(new[] { "A", "Front", "High", "A", "Low" }, displayed);
        popups.CurrentPopup.Close();
        // Two frames after the last close, the overlay, Showing and the input blockade are all
        // off.
        TestGame.Frames(2);
        Assert.False(container.IsActive || popups.Showing || blockades.IsBlocked(BlockadeType.Input));

        // The debug blocker blocks the connection through the app root's Blocker; the updater follows.
        Assert.Equal(new[] { true }, online);
        // The debug blocker's toggle starts off while connected.
        Assert.False(debugBlocker.GetComponentInChildren<Toggle>().isOn);
        // Block drops Connected at once; Unblock restores it, and the updater records false, then
        // true.
        debugBlocker.Block();
        Assert.False(connection.Connected);
        debugBlocker.Unblock();
        Assert.Equal(new[] { true, false, true }, online);

        // Offline, a popup that requires connectivity becomes the no-connection popup.
        Application.internetReachability = NetworkReachability.NotReachable;
        // The web view config requires connectivity; offline it is replaced by the no-connection
        // popup, whose first two texts are its title and message.
        popups.Enqueue(new WebViewPopupConfig { URL = "https://veltator.example" });
        TestGame.Frames(1);
        Assert.Equal(new[] { "Not Connected", "Please check your connection and try again." }, ServiceJobs.Shown().Take(2));
        // The fallback also raises the Connection blockade, and the updater records false.
        Assert.True(blockades.IsBlocked(BlockadeType.Connection));
        Assert.Equal(new[] { true, false, true, false }, online);

        // Back online, a ping clears the blockade.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        List<bool> pings = new List<bool>();
        // The ping reports true within a frame and clears the blockade; the updater records true
        // again.
        connection.Ping(pings.Add);
        TestGame.Frames(1);
        Assert.Equal(new[] { true }, pings);
        Assert.False(blockades.IsBlocked(BlockadeType.Connection));
        Assert.Equal(new[] { true, false, true, false, true }, online);
    }

    [Fact]
    public void SettingsToastExitSubscriptionSearchCategoryDebugAndSyncedPopupsShowWhatTheirLaunchersAsk()
    {
        SearchPopup search = TestGame.Build<SearchPopup>(true);
        // The search popup's iconButton prefab is a category button with a LaunchCategory child
        // named after its field.
        TestGame.Serialize(search, "iconButton", TestGame.Build<CategoryButtonInitializer>(true, button =>
            TestGame.Serialize(button, "launchResults", GameScenes.Build<LaunchCategory>("launchResults", button.transform))).gameObject);
        CategoryPopup category = TestGame.Build<CategoryPopup>(true);
        EntryInitializer row = TestGame.Build<EntryInitializer>(true);
        // The category popup lists its stories with a row entry prefab.
        TestGame.Serialize(row, "isRow", true);
        TestGame.Serialize(category, "rowEntry", row.gameObject);
        TestGame.Popups(true,
            (PopupType.GENERIC, TestGame.Build<GenericPopup>(true)),
            (PopupType.SETTINGS, TestGame.Build<SettingsPopup>(true)),
            (PopupType.GENERIC_TOAST, TestGame.Build<GenericToast>(true)),
            (StoryPopupType.GENERIC_VARIANT, TestGame.Build<GenericVariantPopup>(true)),
            (StoryPopupType.SEARCH, search),
            (StoryPopupType.CATEGORY, category),
            (StoryPopupType.DEBUG, TestGame.Build<BasicPopup>(true)),
            (VeltaTor.Service.Popup.PopupType.SUBSCRIPTION_ANDROID_INFO, TestGame.Build<BasicPopup>(true)));
        GameObject menu = new GameObject("Menu");
        LaunchSettings settings = menu.AddComponent<LaunchSettings>();
        LaunchToast toast = menu.AddComponent<LaunchToast>();
        TransitionToHub exit = menu.AddComponent<TransitionToHub>();
        // The catalogue's content stands in for the downloaded catalogue bundle.
        TestGame.StartShipped();
        Engine.ResourcesPath = Path.Combine(Server.ContentServer.DefaultFolder, "bundles", "catalogue");
        int hubLoads = 0;
        // Registered after start, so only later Hub loads are counted; each load builds a
        // StateSyncObserver.
        Engine.RegisterScene("Hub", () => { hubLoads++; TestGame.Build<StateSyncObserver>(); });
        IPopupService popups = GlobalState.Get<IPopupService>();
        // Waits a frame for the popup to show, captures its texts, then closes it.
        System.Func<string[]> next = () =>
        {
            TestGame.Frames(1);
            string[] shown = ServiceJobs.Shown();
            popups.CurrentPopup.Close();
            return shown;
        };

        settings.Launch();
        // The settings popup shows its heading, the client id, the app version with a "v" prefix,
        // and an empty social id.
        Assert.Equal(new[] { "Settings Hub", "User ID: " + GS.Api.ClientId, "App Version: v" + Application.version, "Social ID: " }, next());
        toast.Launch("Saved");
        TestGame.Frames(1);
        // The toast becomes the current popup but leaves Showing false.
        Assert.False(popups.Showing);
        Assert.Equal(new[] { "Saved" }, next());
        // The subscription policy and debug launchers each enqueue their own popup type.
        menu.AddComponent<LaunchSubscriptionPolicy>().Launch();
        TestGame.Frames(1);
        Assert.Equal(VeltaTor.Service.Popup.PopupType.SUBSCRIPTION_ANDROID_INFO, popups.CurrentPopup.PopupConfig.Type);
        next();
        menu.AddComponent<LaunchDebug>().Launch();
        TestGame.Frames(1);
        Assert.Equal(StoryPopupType.DEBUG, popups.CurrentPopup.PopupConfig.Type);
        next();

        // The search popup offers every category; picking one lists its stories.
        menu.AddComponent<LaunchSearch>().Launch();
        TestGame.Frames(1);
        Text[] labels = popups.CurrentPopup.GameObject.GetComponentsInChildren<Text>();
        // One label for each HubCategories value.
        Assert.Equal(System.Enum.GetValues(typeof(HubCategories)).Length, labels.Length);
        // Pressing the MYSTERY button lists that category's stories; the category popup shows the
        // story title and the category.
        labels.First(l => l.text == "MYSTERY").transform.parent.GetComponentInChildren<Button>().onClick.Invoke();
        TestGame.Frames(2);
        Assert.Equal(new[] { "THE NIGHT CAF\u00c9", "MYSTERY" }, next());
        // Once the category popup closes, the search popup is current again.
        Assert.IsType<SearchPopup>(popups.CurrentPopup);
        next();

        // Exit: continue reading closes the popup; home goes to the hub, where a finished sync is announced.
        exit.SpawnPopup();
        // The first exit popup is simply closed, as continue reading does.
        Assert.Equal(new[] { "Exit?", "Return to Home or continue reading?" }, next().Take(2));
        exit.SpawnPopup();
        TestGame.Frames(1);
        GenericVariantPopup variant = (GenericVariantPopup)popups.CurrentPopup;
        // Of the variant's buttons, the first is active and the second is hidden.
        Assert.Equal(new[] { true, false }, variant.GetComponentsInChildren<Transform>(true).Where(t => t.name.EndsWith("Button")).Select(t => t.gameObject.activeSelf));
        variant.Transition();
        TestGame.Frames(3);
        Assert.Equal("Hub", SceneManager.GetActiveScene().name);
        // A finished state change with stateSynced set makes the Hub's StateSyncObserver announce
        // the sync and clear the flag.
        SCUser.Get().stateSynced = true;
        GlobalState.Get<IEventService>().Dispatch(new FinishUserStateChangeEvent());
        TestGame.Frames(3);
        Assert.Equal(new[] { "Data Synced", "Your data has been syncronized with other devices." }, ServiceJobs.Shown().Take(2));
        Assert.False(SCUser.Get().stateSynced);
        Assert.Equal(2, hubLoads);
    }

    [Fact]
    public void WebPagesOpenInTheWebViewPopupOrThroughTheEngine()
    {
        WebViewPopup web = TestGame.Build<WebViewPopup>(true);
        // The popup's own WebViewObject is serialized into webViewObject, where the test reads the
        // URL.
        TestGame.Serialize(web, "webViewObject", web.GetComponent<WebViewObject>());
        SettingsPopup settingsPopup = TestGame.Build<SettingsPopup>(true);
        ShowCSWebView support = new GameObject("Support").AddComponent<ShowCSWebView>();
        // The support launcher sits inside the settings popup, so the test opens it from there.
        support.transform.SetParent(settingsPopup.transform, false);
        TestGame.Serialize(support, "BaseURL", "https://support.example/help");
        TestGame.Popups(true,
            (PopupType.SETTINGS, settingsPopup),
            (PopupType.WEB_VIEW, web));
        GameObject menu = new GameObject("Menu");
        ShowWebView terms = menu.AddComponent<ShowWebView>();
        // The target URL holds spaces, which the view receives encoded as %20.
        TestGame.Serialize(terms, "targetURL", "https://veltator.example/terms of use");
        OpenURL site = menu.AddComponent<OpenURL>();
        TestGame.Serialize(site, "url", "https://veltator.example");
        TestGame.StartShipped();
        IPopupService popups = GlobalState.Get<IPopupService>();

        terms.ShowPage();
        TestGame.Frames(1);
        WebViewObject view = popups.CurrentPopup.GameObject.GetComponent<WebViewObject>();
        Assert.Equal("https://veltator.example/terms%20of%20use", view.url);
        popups.CurrentPopup.Close();

        // Support opens from the settings popup, which closes behind it.
        menu.AddComponent<LaunchSettings>().Launch();
        TestGame.Frames(1);
        // Opening support closes the settings popup behind it, so no popup remains once the web
        // view closes.
        popups.CurrentPopup.GameObject.GetComponentInChildren<ShowCSWebView>().ShowPage();
        TestGame.Frames(2);
        view = popups.CurrentPopup.GameObject.GetComponent<WebViewObject>();
        // Support's URL is the base URL plus the version, fbid "Guest", the client id, the device
        // model and the operating system, with every space encoded as %20.
        Assert.Equal(("https://support.example/help?version=1.0&fbid=Guest&clientId=" + GS.Api.ClientId + "&device=" +
            SystemInfo.deviceModel + "&os=" + SystemInfo.operatingSystem).Replace(" ", "%20"), view.url);
        popups.CurrentPopup.Close();
        TestGame.Frames(1);
        Assert.Null(popups.CurrentPopup);

        // OpenURL hands the page to the engine, which records it in OpenedURLs; no popup is
        // involved.
        site.Open();
        Assert.Equal(new[] { "https://veltator.example" }, Engine.OpenedURLs);
    }

    /// <summary>A generic popup whose button affirms, as the game's prefab has it.</summary>
    private static GenericPopup GenericWithButton()
    {
        GenericPopup popup = TestGame.Build<GenericPopup>(true);
        // A child Button named Affirmative whose click calls the popup's Affirmative.
        GameObject button = new GameObject("Affirmative", typeof(Button));
        button.transform.SetParent(popup.transform, false);
        button.GetComponent<Button>().onClick.AddListener(popup.Affirmative);
        return popup;
    }

    [Fact]
    public void FacebookButtonPingsThenTheCancelledLoginSetsNothingAndOffersARetry()
    {
        TestGame.Popups(true,
            (PopupType.GENERIC, GenericWithButton()),
            (PopupType.NO_CONNECTION, TestGame.Build<GenericPopup>(true)));
        LoginOrLogoutOfFacebook button = TestGame.Build<LoginOrLogoutOfFacebook>();
        List<bool> loggedIn = new List<bool>();
        // Records the button's shown states; after the cancelled login it shows false once.
        Follow(button, loggedIn);
        TestGame.StartShipped();
        IPopupService popups = GlobalState.Get<IPopupService>();
        List<string> heard = new List<string>();
        GlobalState.Get<IEventService>().AddEventHandler<SocialClickEvent>(() => heard.Add("click"));
        GlobalState.Get<IEventService>().AddEventHandler<BeginLoginEvent>(() => heard.Add("begin login"));

        // The click raises SocialClickEvent, then BeginLoginEvent.
        button.LoginOrLogout();
        TestGame.Frames(1);

        // The sign-in stand-in cancels: no id, social id, token or connection reward, and a retry is offered.
        Assert.Equal(new[] { "click", "begin login" }, heard);
        Assert.Null(GlobalState.Get<IFacebookProfileService>().ID);
        Assert.Null(GS.Api.SocialId);
        Assert.Null(GS.Api.GetIdentifier("fbAccessToken"));
        Assert.False(GlobalState.Get<IUserStateService>().hasConnectedFacebook);
        Assert.Equal(new[] { false }, loggedIn);
        Assert.Equal(new[] { "Connection Failed", "Unable to connect.", "Try Again" }, ServiceJobs.Shown());
        // The retry button is the Affirmative one added by GenericWithButton; it begins a login
        // again, which fails the same way.
        popups.CurrentPopup.GameObject.GetComponentInChildren<Button>().onClick.Invoke();
        TestGame.Frames(1);
        Assert.Equal(new[] { "click", "begin login", "begin login" }, heard);
        Assert.Equal("Connection Failed", ServiceJobs.Shown()[0]);
        popups.CurrentPopup.Close();

        // Offline, the button only says so.
        Application.internetReachability = NetworkReachability.NotReachable;
        // Offline, the click raises SocialClickEvent but no BeginLoginEvent, and the Not Connected
        // popup appears.
        button.LoginOrLogout();
        TestGame.Frames(1);
        Assert.Equal(new[] { "click", "begin login", "begin login", "click" }, heard);
        Assert.Equal("Not Connected", ServiceJobs.Shown()[0]);
    }

    [Fact]
    public void PlacementsOfferNoVideoAndAVideoPopupCompletesThroughTheShowFailure()
    {
        TJVideoAdPopup video = TestGame.Build<TJVideoAdPopup>(true);
        TestGame.Popups(true, (StoryPopupType.VIDEO_AD, video));
        TestGame.Build<IronSourceController>();
        TestGame.StartShipped();
        IPopupService popups = GlobalState.Get<IPopupService>();
        IBlockadeService blockades = GlobalState.Get<IBlockadeService>();
        List<IPopup> displayed = new List<IPopup>();
        List<IPopup> closed = new List<IPopup>();
        GlobalState.Get<IEventService>().AddEventHandler<PopupDisplayedEvent>(e => displayed.Add(e.Popup));
        GlobalState.Get<IEventService>().AddEventHandler<PopupClosedEvent>(e => closed.Add(e.Popup));

        // The config's placement 1 always offers a video, but the ad stand-in never has one.
        GlobalState.Get<IPlacementService>().Request(new PlacementRequest(PlacementType.ENTER_HUB));
        // The placement request displays no popup within a frame.
        TestGame.Frames(1);
        Assert.Empty(displayed);

        // Shown anyway, the popup finishes at once through the show failure and releases the placements.
        BlockingPopupConfig config = new BlockingPopupConfig(BlockadeType.Placements) { Type = StoryPopupType.VIDEO_AD };
        // Constructing the config already blocks placements, before it is enqueued.
        Assert.True(blockades.IsBlocked(BlockadeType.Placements));
        popups.Enqueue(config);
        // Two frames are enough for the popup to show and close through the show failure: it is
        // displayed once, closed as the same object, and destroyed.
        TestGame.Frames(2);
        Assert.Single(displayed);
        Assert.Equal(displayed, closed);
        Assert.True(displayed[0].GameObject == null);
        Assert.False(popups.Showing || blockades.IsBlocked(BlockadeType.Placements));
    }

    [Fact]
    public void RatingIsOfferedAfterAChapterEndOnceSpendAndCooldownAllowAndEachAnswerHasItsPopup()
    {
        RatingPopup prompt = TestGame.Build<RatingPopup>(true);
        // The positive popup gets the buttons that PopupDefinitions.json lists for
        // RATING_POSITIVE, among them the "rate" button pressed below.
        RatingPopup positive = TestGame.Build<RatingPopup>(true, popup => GameScenes.AddDefinedButtons(popup,
            Newtonsoft.Json.Linq.JArray.Parse(TestGame.Data("PopupDefinitions.json")).First(d => (int)d["type"] == StoryPopupType.RATING_POSITIVE)["buttons"]));
        TestGame.Popups(true,
            (StoryPopupType.RATING_PROMPT, prompt),
            (StoryPopupType.RATING_POSITIVE, positive),
            (StoryPopupType.RATING_NEGATIVE, TestGame.Build<BasicPopup>(true)));
        TestGame.Build<StoryCore.Component.RequestRating>();
        TestGame.StartShipped();
        UnityCoreConfig.AppRatingConfig rating = UnityCoreConfig.Get().appRating;
        IPopupService popups = GlobalState.Get<IPopupService>();
        SCUser user = SCUser.Get();
        // Requests a LEVEL_UNLOCK placement and reports whether its OnSuccess ran within one
        // frame.
        System.Func<bool> request = () =>
        {
            bool offered = false;
            GlobalState.Get<IPlacementService>().Request(new PlacementRequest(PlacementType.LEVEL_UNLOCK) { OnSuccess = () => offered = true });
            TestGame.Frames(1);
            return offered;
        };

        // Gems meet their minimum but tickets are one short, so nothing is offered.
        user.statistics.gemsSpent = rating.minimumSoftCurrencySpent;
        user.statistics.ticketsSpent = rating.minimumHardCurrencySpent - 1;
        Assert.False(request());
        // A chapter end alone does not change that while tickets are still short.
        GlobalState.Get<IEventService>().Dispatch(new ChapterEndEvent());
        Assert.False(request());
        // With both minimums met after the chapter end, the prompt is offered.
        user.statistics.ticketsSpent = rating.minimumHardCurrencySpent;
        Assert.True(request());
        Assert.IsType<RatingPopup>(popups.CurrentPopup);
        ((RatingPopup)popups.CurrentPopup).GoNegative();
        TestGame.Frames(1);
        // The negative answer opens the negative popup.
        Assert.Equal(StoryPopupType.RATING_NEGATIVE, popups.CurrentPopup.PopupConfig.Type);
        popups.CurrentPopup.Close();

        // The prompt's showing starts the cooldown; once it has passed, a positive answer leads to the store.
        Assert.False(request());
        // Moves the last request back by the cooldown plus one day, in seconds; a 3-day cooldown,
        // for example, moves it back 4 × 86400 = 345600 seconds.
        user.sessions.lastRateRequestDate -= (rating.requestCooldownDays + 1) * 86400L;
        Assert.True(request());
        ((RatingPopup)popups.CurrentPopup).GoPositive();
        TestGame.Frames(1);
        // The positive answer opens the positive popup; its rate button opens the store page
        // through the engine, records the app version as rated, and leaves no popup showing.
        Assert.Equal(StoryPopupType.RATING_POSITIVE, popups.CurrentPopup.PopupConfig.Type);
        popups.CurrentPopup.GameObject.transform.Find("rate").GetComponent<Button>().onClick.Invoke();
        TestGame.Frames(1);
        Assert.Equal(new[] { "market://details?id=com.veltator.stories" }, Engine.OpenedURLs);
        Assert.Equal(Application.version, user.sessions.lastRatedVersion);
        Assert.False(popups.Showing);
    }
}
