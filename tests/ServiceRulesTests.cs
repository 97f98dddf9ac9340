/*
 * Integration tests that start a game with a chosen list of services through TestGame, advance
 * frames, and check what comes out: analytics records written to the game server folder, bundle
 * files in the asset cache, calls recorded on AndroidJavaObject, events seen by handlers, audio
 * sources and the scene objects left alive. Svc is shared by the analytics tests. It builds the
 * definition entries they write as the Analytics resource, and it reads back the records the
 * server stored. xUnit builds a new instance for each test, so the constructor and Dispose give
 * every test a fresh game and end it afterwards. The "Engine" collection keeps these tests from
 * running in parallel with each other.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using gs;
using Server;
using StoryCore.Service.Analytics;
using StoryCore.Service.Analytics.Events;
using UnityCore;
using UnityCore.Config;
using UnityCore.Service;
using UnityCore.Model;
using UnityCore.Service.Analytics;
using UnityCore.Service.Analytics.Events;
using UnityCore.Service.Asset;
using UnityCore.Service.Event;
using UnityCore.Service.Facebook;
using UnityCore.Service.Popup.Popups;
using UnityCore.Service.Store;
using UnityEngine;
using Xunit;

/// <summary>What the game server received, and analytics definitions.</summary>
static class Svc
{
    /// <summary>The events the game server received, as "id {values}".</summary>
    public static List<string> Tracked()
    {
        // With no analytics.jsonl yet, an empty list comes back, which is how a test shows that
        // nothing was sent.
        string file = Path.Combine(GameServer.Folder, "analytics.jsonl");
        if (!File.Exists(file)) return new List<string>();
        // Each line must be a JSON object with an "event" object holding "id" and "values". The
        // result joins the id, a space and the re-serialized values, for example tutorial
        // {"step_num":1}.
        return File.ReadAllLines(file).Select(line =>
        {
            // The cast assumes every line carries an "event" object; a line without one makes the
            // call throw.
            var e = (IDictionary<string, object>)gs.data.JSON.LaxParse<IDictionary<string, object>>(line)["event"];
            return e["id"] + " " + gs.data.JSON.Stringify(e["values"]);
        }).ToList();
    }

    /// <summary>
    /// Builds one definition entry by plain concatenation, with nothing escaped, so no argument may
    /// contain a quote. Definition("X", "tutorial", false, "step_num") gives
    /// {"event_name":"X","assembly":"Assembly-CSharp","id":"tutorial","flush":false,"data":["step_num"]}.
    /// </summary>
    public static string Definition(string type, string id, bool flush, params string[] data)
    {
        return "{\"event_name\":\"" + type + "\",\"assembly\":\"Assembly-CSharp\",\"id\":\"" + id + "\",\"flush\":" +
            (flush ? "true" : "false") + ",\"data\":[" + string.Join(",", data.Select(d => "\"" + d + "\"")) + "]}";
    }
}

/// <summary>
/// xUnit runs tests that share a collection one at a time, which these tests need because the game
/// state they use is static.
/// </summary>
[Collection("Engine")]
public class ServiceRulesTests : System.IDisposable
{
    /// <summary>
    /// Service descriptors; the four aliases point at TestGame's own.
    /// </summary>
    const string Core = TestGame.Events, Blockade = TestGame.Blockades, Config = TestGame.Config, Assets = TestGame.AssetLoader;
    /// <summary>
    /// The part after the bar is a settings fragment for the service. Here it names the Analytics
    /// resource, which the analytics tests write as Analytics.json before starting.
    /// </summary>
    const string Analytics = "UnityCore.Service.Analytics.AnalyticsDispatcher|\"definitions_asset\":\"Analytics\"";

    public ServiceRulesTests() { TestGame.Fresh(); }

    public void Dispose() { TestGame.End(); }

    [Fact]
    public void AnalyticsFillsEachEventFromItsDataSourcesAndSendsItToTheServer()
    {
        // Twelve definitions, each tying an event type to the id and the data fields that appear
        // in its record. Only the session and purchase entries set flush to true.
        TestGame.Resource("Analytics.json", "[" + string.Join(",",
            Svc.Definition("UnityCore.Service.Analytics.Events.AndroidSessionDataEvent", "session", true, "session_type", "backend_id", "bundle_id", "online", "hc_bal", "sc_bal"),
            Svc.Definition("UnityCore.Service.Analytics.Events.AppInitStartEvent", "init", false, "connection_type"),
            Svc.Definition("UnityCore.Service.Analytics.Events.ItemLoadStartEvent", "load", false, "item_id"),
            Svc.Definition("UnityCore.Service.Popup.Events.PopupClickEvent", "click", false, "popup_cd", "click_cd"),
            Svc.Definition("UnityCore.Service.Popup.Events.StoreClickEvent", "store", false, "popup_cd", "product_sku"),
            Svc.Definition("StoryCore.Service.Analytics.Events.ChapterUnlockEvent", "unlock", false, "story_id", "chapter_id", "category_id", "currency_cd", "amount"),
            Svc.Definition("StoryCore.Service.Analytics.Events.ChapterUpdateEvent", "choice", false, "choice_id", "premium", "replay_num"),
            Svc.Definition("StoryCore.Service.Analytics.Events.GameRateEvent", "rate", false, "rating", "rating_type"),
            Svc.Definition("UnityCore.Service.Facebook.LoginEvent", "login", false, "user_name", "user_email"),
            Svc.Definition("UnityCore.Service.Analytics.Events.GameTutorialStepEvent", "tutorial", false, "step_num"),
            Svc.Definition("UnityCore.Service.Analytics.Events.SocialClickEvent", "social", false, "social_ref", "network_id", "facebook_id"),
            Svc.Definition("UnityCore.Service.Store.PurchaseSuccessEvent", "purchase", true, "item_sku", "store_transaction_id")) + "]");
        TestGame.Resource("Tip.txt", "tip");
        // The bundle_id in the expected session record is this value.
        Application.identifier = "com.example.veltator";
        // The services include Connection, SCUser, the scene handler and FacebookProfile alongside
        // analytics. The session and init records are expected even though the test never
        // dispatches them, so they come from startup.
        TestGame.StartGame(TestGame.Services(Core, Blockade, Config, TestGame.Connection, Assets, Analytics, "StoryCore.State.SCUser",
            "StoryCore.Service.SCSceneHandler", "UnityCore.Service.Facebook.FacebookProfile"));
        new GameObject("Tracker").AddComponent<InitializationTracker>();
        // The popup_cd values in the expected click and store records equal these GameObject
        // names, "GenericPopup" and "GemStore".
        GameObject popup = new GameObject("GenericPopup");
        popup.AddComponent<GenericPopup>();
        PopupClickEventDispatcher clicks = popup.AddComponent<PopupClickEventDispatcher>();
        GameObject store = new GameObject("GemStore");
        store.AddComponent<StorePopup>();
        StoreClickEventDispatcher storeClicks = store.AddComponent<StoreClickEventDispatcher>();
        // Twelve frames of 0.2 seconds let startup finish before the test dispatches anything.
        TestGame.Frames(12, 0.2f);

        // A synchronous load of "Tip" produces the load record with item_id "Tip".
        GlobalState.Get<IAssetService>().LoadAsset<TextAsset>("Tip");
        clicks.Dispatch("Close");
        storeClicks.Dispatch("gems_10");
        IEventService events = GlobalState.Get<IEventService>();
        // VariantID 0 is reported as category_id 0, and Currency and Amount become currency_cd and
        // amount.
        events.Dispatch(new ChapterUnlockEvent { StoryID = 1, ChapterID = 2, VariantID = 0, Currency = "gems", Amount = 5 });
        // Choice 3 with premium true gives choice_id 3 and premium true. replay_num is given no
        // value here and is sent as null.
        ChapterUpdateEvent.Dispatch(3, true);
        events.Dispatch(new GameRateEvent("story", 1));
        // The profile dictionary has only "name", so user_name is "Ana" and user_email is sent as
        // null.
        events.Dispatch(new LoginEvent(true, new Dictionary<string, object> { { "name", "Ana" } }));
        events.Dispatch(new GameTutorialStepEvent { stepNumber = 4 });
        // Built with no arguments, the event still reports social_ref "auto_connect" and
        // network_id "FB", with facebook_id null.
        events.Dispatch(new SocialClickEvent());
        events.Dispatch(new PurchaseSuccessEvent(new UnityCoreConfig.StoreConfig.StoreItem { sku = "gems_10" }, "t1"));
        // Two more frames let the last dispatches reach the server before the file is read.
        TestGame.Frames(2);

        // Records must arrive in this exact order: the two startup records first, then one per
        // dispatch in the order the test made them.
        Assert.Equal(new[]
        {
            "session {\"session_type\":\"IN\",\"backend_id\":\"" + GS.Api.ClientId + "\",\"bundle_id\":\"com.example.veltator\",\"online\":\"n\",\"hc_bal\":3,\"sc_bal\":10}",
            "init {\"connection_type\":\"none\"}",
            "load {\"item_id\":\"Tip\"}",
            "click {\"popup_cd\":\"GenericPopup\",\"click_cd\":\"Close\"}",
            "store {\"popup_cd\":\"GemStore\",\"product_sku\":\"gems_10\"}",
            "unlock {\"story_id\":1,\"chapter_id\":2,\"category_id\":0,\"currency_cd\":\"gems\",\"amount\":5}",
            "choice {\"choice_id\":3,\"premium\":true,\"replay_num\":null}",
            "rate {\"rating\":1,\"rating_type\":\"story\"}",
            "login {\"user_name\":\"Ana\",\"user_email\":null}",
            "tutorial {\"step_num\":4}",
            "social {\"social_ref\":\"auto_connect\",\"network_id\":\"FB\",\"facebook_id\":null}",
            "purchase {\"item_sku\":\"gems_10\",\"store_transaction_id\":\"t1\"}"
        }, Svc.Tracked());
    }

    [Fact]
    public void AnalyticsBuffersEventsUntilTheBackendClientExistsAndSendsThemFirst()
    {
        TestGame.Resource("Analytics.json", "[" +
            Svc.Definition("UnityCore.Service.Analytics.Events.GameTutorialStepEvent", "tutorial", false, "step_num") + "," +
            Svc.Definition("UnityCore.Service.Analytics.Events.AndroidSessionDataEvent", "session", true, "backend_id") + "]");
        // Clears the static backend client through reflection, so analytics starts with no client
        // to send through.
        typeof(GS).GetProperty("Api").SetValue(null, null);
        // StartTest is used instead of StartGame, and the base config is registered by hand on the
        // next line.
        TestGame.StartTest(TestGame.Services(Core, Blockade, Config, Assets, Analytics));
        ((ConfigRetriever)GlobalState.Get<IConfigService>()).RegisterBaseConfig(TestGame.GameConfig());
        GlobalState.Get<IEventService>().Dispatch(new GameTutorialStepEvent { stepNumber = 1 });
        TestGame.Frames(2);
        // While no client exists, the tutorial event is held back and nothing reaches the server.
        Assert.Empty(Svc.Tracked());

        // The backend client comes up; its session event goes out behind the buffered one.
        new GSDescriptor(ScriptableObject.CreateInstance<PlatformData>(), TestGame.Asset<EnvironmentData>("EnvironmentData.json"));
        // Three frames let the new client come up and the held event go out.
        TestGame.Frames(3);
        // The buffered event comes before the session event, and the session's backend_id is the
        // new client's ClientId.
        Assert.Equal(new[] { "tutorial {\"step_num\":1}", "session {\"backend_id\":\"" + GS.Api.ClientId + "\"}" }, Svc.Tracked());
    }

    [Fact]
    public void AssetsComeFromResourcesAndFromBundlesDownloadedOnceAndThenCached()
    {
        // The built-in manifest has both bundles on demand; the server's delta makes the catalogue download at start.
        TestGame.Resource("AssetManifest.json", File.ReadAllText(Path.Combine(ContentServer.DefaultFolder, "StoryManifest-1.json")).Replace("\"o\": false", "\"o\": true"));
        TestGame.Resource("Tip.txt", "tip");
        Directory.CreateDirectory(GameServer.Folder);
        // A one-operation delta in the server config sets the catalogue's "o" back to false, so
        // only that bundle downloads at start. The cache check below expects it to be the first
        // bundle name in sorted order.
        File.WriteAllText(Path.Combine(GameServer.Folder, "config.json"), "{\"assetManifest\":[{\"op\":\"set\",\"path\":\"b/catalogue/m/o\",\"value\":false}]}");
        string services = TestGame.Services(Core, Blockade, Config, Assets);
        TestGame.StartGame(services, TestGame.GameConfig("{\"asset\":{\"contentDownloadURL\":\"" + TestGame.Content.BaseUrl + "\"}}"));
        TestGame.Frames(3);
        // Cached bundles are stored under persistentDataPath/AssetBundles with the bundle name as
        // the file name.
        string cache = Path.Combine(Application.persistentDataPath, "AssetBundles");
        string[] bundles = TestGame.Content.BundleNames.OrderBy(n => n).ToArray();
        // After startup, only the catalogue bundle is on disk.
        Assert.Equal(new[] { bundles[0] }, Directory.GetFiles(cache).Select(Path.GetFileName));

        IAssetService assets = GlobalState.Get<IAssetService>();
        // "Tip" is not in any bundle and comes straight from the Resources text asset.
        Assert.Equal("tip", assets.LoadAsset<TextAsset>("Tip").text);
        TextAsset chapter = null;
        List<float> progress = new List<float>();
        assets.OnProgress += progress.Add;
        // The chapter lives in the other, on-demand bundle, so this load downloads it. The
        // progress callback must end at exactly 1.
        assets.LoadAssetAsync<TextAsset>("story_1_ch1", asset => chapter = asset);
        TestGame.Frames(3);
        Assert.Contains("inkVersion", chapter.text);
        Assert.Equal(1f, progress.Last());
        // Both bundles are now in the cache.
        Assert.Equal(bundles, Directory.GetFiles(cache).Select(Path.GetFileName).OrderBy(n => n));

        // A scene's bundle loader holds the catalogue while it lives; unused bundles are released one a second.
        GameObject holder = new GameObject("Bundles");
        // The object is inactive while its serialized fields are set, so the loader reads bundles,
        // loadOnAwake and unloadOnDestroy when it wakes on activation.
        holder.SetActive(false);
        TestGame.Serialize(holder.AddComponent<AssetBundleLoader>(), "bundles", new[] { "catalogue" });
        TestGame.Serialize(holder.GetComponent<AssetBundleLoader>(), "loadOnAwake", true);
        TestGame.Serialize(holder.GetComponent<AssetBundleLoader>(), "unloadOnDestroy", true);
        holder.SetActive(true);
        // With loadOnAwake on, the catalogue is loaded as soon as the object activates.
        Assert.NotNull(assets.GetBundle("catalogue"));
        Object.Destroy(holder);
        // Three one-second frames give the queued release time to run after the destroyed loader
        // drops its reference.
        TestGame.Frames(3, 1f);
        Assert.Null(assets.GetBundle("catalogue"));

        // Next launch, with the content server out of reach, the chapter loads from the cache.
        TestGame.Restart();
        // The download URL points at a local address where no content server answers. The
        // synchronous load must still succeed from the files cached in the earlier launch.
        TestGame.StartGame(services, TestGame.GameConfig("{\"asset\":{\"contentDownloadURL\":\"http://127.0.0.1:9\"}}"));
        Assert.Contains("inkVersion", GlobalState.Get<IAssetService>().LoadAsset<TextAsset>("story_1_ch1").text);
    }

    [Fact]
    public void BundlesCountEveryReferenceWhileLoadingOrQueuedAndWaitForTheirDependency()
    {
        // The chapters' bundle depends on the catalogue, which loads on demand; two old copies of a bundle lie in the cache.
        Newtonsoft.Json.Linq.JObject manifest = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(ContentServer.DefaultFolder, "StoryManifest-1.json")));
        // The catalogue becomes on demand and story_1 loads at start, and the manifest gives
        // story_1 a dependency on the catalogue.
        manifest["b"]["catalogue"]["m"]["o"] = true;
        manifest["b"]["story_1"]["m"]["o"] = false;
        manifest["b"]["story_1"]["d"] = new Newtonsoft.Json.Linq.JArray("catalogue");
        TestGame.Resource("AssetManifest.json", manifest.ToString());
        string cache = Path.Combine(Application.persistentDataPath, "AssetBundles");
        Directory.CreateDirectory(cache);
        // Two empty files named "old_" followed by 32 copies of '0' and of '1'.
        foreach (char hash in "01") File.WriteAllText(Path.Combine(cache, "old_" + new string(hash, 32)), "");
        TestGame.StartGame(TestGame.Services(Core, Blockade, Config, Assets), TestGame.GameConfig("{\"asset\":{\"contentDownloadURL\":\"" + TestGame.Content.BaseUrl + "\"}}"));
        TestGame.Frames(3);
        IAssetService assets = GlobalState.Get<IAssetService>();

        // Asked for twice while it downloads, the catalogue loads before the chapter that needs it.
        assets.LoadBundleAsync("catalogue");
        assets.LoadBundleAsync("catalogue");
        TextAsset chapter = null;
        bool chapterFirst = false;
        assets.LoadAssetAsync<TextAsset>("story_1_ch1", asset => chapter = asset);
        // Over five frames, chapterFirst records any frame in which story_1 is loaded while its
        // dependency, the catalogue, is not.
        for (int i = 0; i < 5; i++)
        {
            TestGame.Frames(1);
            chapterFirst |= assets.GetBundle("story_1") != null && assets.GetBundle("catalogue") == null;
        }
        Assert.False(chapterFirst);
        Assert.NotNull(chapter);

        // One release leaves the second reference; a load while queued for unloading keeps it.
        assets.UnloadBundle("catalogue");
        TestGame.Frames(3, 1f);
        Assert.NotNull(assets.GetBundle("catalogue"));
        assets.UnloadBundle("catalogue");
        // The load comes after the unload in the same frame, while the release waits in the queue,
        // and it stops the release.
        assets.LoadBundle("catalogue");
        TestGame.Frames(3, 1f);
        Assert.NotNull(assets.GetBundle("catalogue"));

        // A load while an async one is pending keeps the pending one's reference too.
        Assert.Null(assets.GetBundle("story_1"));
        assets.LoadAssetAsync<TextAsset>("story_1_ch2", chapter => { });
        // A synchronous load made while the async request is pending. Both references count, and
        // the bundle survives the release interval.
        assets.LoadBundle("story_1");
        TestGame.Frames(3, 1f);
        Assert.NotNull(assets.GetBundle("story_1"));

        // A download canceled with its prerequisite before it started still reports.
        bool reported = false;
        // The operation points at a URL and a cache path that don't exist. Its callback sets
        // reported only when the operation finishes unsuccessfully.
        UnityCore.Service.Asset.Operation.DownloadAssetBundleOperation download = new UnityCore.Service.Asset.Operation.DownloadAssetBundleOperation(
            TestGame.Content.BaseUrl + "/none", Path.Combine(cache, "none"), operation => reported = !operation.Successful);
        // Canceled before it ever started, then completed, the operation must still call its
        // callback with Successful false.
        download.Cancel();
        download.Complete();
        Assert.True(reported);
    }

    [Fact]
    public void SplashKeepsTheCachedStoryManifestWhenTheNewOneCannotBeDownloaded()
    {
        string cached = File.ReadAllText(Path.Combine(ContentServer.DefaultFolder, "StoryManifest-1.json"));
        Directory.CreateDirectory(Application.persistentDataPath);
        // The cached copy of the manifest is stored as StoryManifest.json in persistentDataPath.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "StoryManifest.json"), cached);
        // Reachability is set to LAN so that the splash tries the download instead of skipping it
        // as offline.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        bool hub = false;
        // The flag turns true only when the Hub scene is loaded.
        Engine.RegisterScene("Hub", () => hub = true);
        // Content version 2 has no manifest on the content server.
        TestGame.StartGame(TestGame.Services(Core, Blockade, Config, Assets, "StoryCore.Service.SCSceneHandler"),
            TestGame.GameConfig("{\"content\":{\"version\":2},\"asset\":{\"contentDownloadURL\":\"" + TestGame.Content.BaseUrl + "\"}}"));
        GameObject splash = new GameObject("Splash");
        splash.SetActive(false);
        // Each pass adds a loader component and sets one of its UnityEvent fields while the object
        // is inactive.
        foreach (string e in new[] { "onStartLoading", "onReady", "onComplete" }) TestGame.Serialize(splash.AddComponent<StoryCore.Component.UI.SplashSceneLoader>(), e, new UnityEngine.Events.UnityEvent());
        splash.SetActive(true);
        TestGame.Frames(5);

        // After the failed download, the aggregator still finds story_1 through the cached
        // manifest, and the file on disk is unchanged.
        Assert.NotNull(GlobalState.Get<IAssetService>().Aggregator.FindBundle("story_1"));
        Assert.Equal(cached, File.ReadAllText(Path.Combine(Application.persistentDataPath, "StoryManifest.json")));
        // Play moves on to the Hub scene.
        splash.GetComponent<StoryCore.Component.UI.SplashSceneLoader>().Play();
        TestGame.Frames(5);
        Assert.True(hub);
    }

    [Fact]
    public void LocalNotificationsAreQueuedInsideTheConfiguredHoursOnPauseAndClearedOnResume()
    {
        TestGame.StartGame(TestGame.Services(Core, Blockade, Config, "StoryCore.State.SCUser"));
        StoryCore.State.SCUser.Get().purchasables.tickets.quantity = 1;
        UnityCore.Notifier.SCLocalNotificationController controller = new GameObject("Notifications").AddComponent<UnityCore.Notifier.SCLocalNotificationController>();
        // Three notifications: a Refill, a Delay of 86400 seconds, and a LocalTime at 23:30. The
        // "late" one is also added to the configured local notifications list.
        TestGame.Serialize(controller, "notificationJson", new TextAsset(
            "{\"tickets_refilled\":{\"type\":\"Refill\",\"android\":{\"title\":\"Tickets\",\"message\":\"Refilled\"}}," +
            "\"come_back\":{\"type\":\"Delay\",\"seconds\":86400,\"android\":{\"title\":\"Back\",\"message\":\"Come back\"}}," +
            "\"late\":{\"type\":\"LocalTime\",\"time\":\"23:30\",\"android\":{\"title\":\"Late\",\"message\":\"Late\"}}}"));
        UnityCoreConfig.Get().notifications.localNotifications.Add("late");
        controller.Initialize(); // as the scene holding it does
        // Calls made during setup are cleared, so only calls made on pause are checked.
        AndroidJavaObject.calls.Clear();

        // The time is read before the pause. Each SetNotification call's second argument is taken
        // as a millisecond delay from this time.
        System.DateTime now = System.DateTime.Now;
        Engine.Pause(true);
        AndroidJavaObject.Record[] set = AndroidJavaObject.calls.Where(c => c.methodName == "SetNotification").ToArray();
        // Ids are given 1, 2 and 3 in call order.
        Assert.Equal(new object[] { 1, 2, 3 }, set.Select(c => c.args[0]));
        System.DateTime[] fire = set.Select(c => now.AddMilliseconds((long)c.args[1])).ToArray();
        // Every fire time falls between 9:00 and 21:00, so the 23:30 and one-day ones are moved
        // into that window. The 5-second slack covers the time between reading now and the
        // controller's own reading.
        Assert.All(fire, f => Assert.InRange(f.TimeOfDay, System.TimeSpan.FromHours(9) - System.TimeSpan.FromSeconds(5), System.TimeSpan.FromHours(21)));
        // Pairs each call with the one before it. Every gap must be at least about four hours;
        // 239.9 allows for rounding. For example, 9:00, 13:00 and 17:00 would pass.
        Assert.All(fire.Skip(1).Zip(fire, (b, a) => (b - a).TotalMinutes), gap => Assert.True(gap >= 239.9));
        // The messages are sorted before comparing, so the order they were set in does not matter.
        Assert.Equal(new[] { "Come back", "Late", "Refilled" }, set.Select(c => (string)c.args[3]).OrderBy(m => m));

        AndroidJavaObject.calls.Clear();
        Engine.Pause(false);
        // Resuming cancels all three ids and sets nothing new.
        Assert.Equal(new object[] { 1, 2, 3 }, AndroidJavaObject.calls.Where(c => c.methodName == "CancelNotification").Select(c => c.args[0]));
        Assert.DoesNotContain(AndroidJavaObject.calls, c => c.methodName == "SetNotification");
    }

    [Fact]
    public void BackButtonIdleHintTutorialEventsAndTranslationsWorkInAScene()
    {
        // "hello" has en-US and fr-FR text, while "bye" has only en-US.
        TestGame.Resource("TextConfig.json", "{\"hello\":{\"langid\":\"1\",\"en-US\":\"Hello\",\"fr-FR\":\"Bonjour\"},\"bye\":{\"langid\":\"2\",\"en-US\":\"Bye\"}}");
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // The culture is fr-CA only while the services start, and the finally block restores it
        // even if startup throws.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-CA");
        try
        {
            TestGame.StartGame(TestGame.Services(Core, Blockade, "UnityCore.Service.Update.UpdateDispatcher", Config, Assets, "StoryCore.Service.SCSceneHandler",
                "UnityCore.Service.Popup.PopupManager", "UnityCore.Service.Translation.TranslationService",
                "UnityCore.Service.Input.InputService|\"handlers\":[\"UnityCore.Service.Input.Handlers.AndroidBackButton, Assembly-CSharp\"]"));
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        UnityCore.Service.Translation.ITranslationService translation = GlobalState.Get<UnityCore.Service.Translation.ITranslationService>();
        // fr-CA resolves to the fr-FR text, "bye" falls back to English, and an unknown key comes
        // back unchanged.
        Assert.Equal(new[] { "Bonjour", "Bye", "missing" }, new[] { "hello", "bye", "missing" }.Select(translation.Translate));

        IEventService events = GlobalState.Get<IEventService>();
        List<string> seen = new List<string>();
        // Every handler appends to seen, so the final list records the order in which the events
        // arrived.
        events.AddEventHandler<UnityCore.Service.Tutorial.TutorialProgressEvent>(e => seen.Add("progress " + e.trigger));
        events.AddEventHandler<UnityCore.Service.Tutorial.TutorialActiveEvent>(e => seen.Add("active " + e.active));
        events.AddEventHandler<UnityCore.Service.Tutorial.TutorialCompleteEvent>(() => seen.Add("complete"));
        events.AddEventHandler<UnityCore.Event.PlayerIdleEvent>(e => seen.Add("idle " + e.idle));

        GameObject scene = new GameObject("Scene");
        scene.SetActive(false);
        // Two back-button listeners under the scene; each appends "back" and its own name when it
        // gets the input.
        var back = new[] { "First", "Second" }.Select(name =>
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(scene.transform);
            UnityEngine.Events.UnityEvent onInput = new UnityEngine.Events.UnityEvent();
            onInput.AddListener(() => seen.Add("back " + name));
            TestGame.Serialize(go.AddComponent<UnityCore.Service.Input.Notification.AndroidBackButtonListener>(), "onInput", onInput);
            return go;
        }).ToArray();
        // The controller maps DialogueEvent to the SagaMap trigger. It is set while the scene is
        // inactive, like the other serialized fields.
        TestGame.Serialize(scene.AddComponent<UnityCore.Service.Tutorial.TutorialProgressController>(), "mappings", new List<UnityCore.Service.Tutorial.TutorialProgressController.EventTriggerMapping>
        {
            new UnityCore.Service.Tutorial.TutorialProgressController.EventTriggerMapping { eventName = "StoryCore.Event.Stage.Actor.DialogueEvent", trigger = UnityCore.Service.Tutorial.TutorialTrigger.SagaMap }
        });
        scene.AddComponent<UnityCore.Service.Tutorial.DispatchTutorialActiveEvent>();
        // The player counts as idle after 5 seconds without input.
        TestGame.Serialize(scene.AddComponent<UnityCore.Component.IdleDetector>(), "idleTimeout", 5f);
        GameObject hint = new GameObject("IdleHint");
        hint.transform.SetParent(scene.transform);
        hint.AddComponent<StoryCore.Component.UI.Dialogue.IdlePrompt>();
        scene.SetActive(true);
        TestGame.Frames(2);
        // The idle hint starts hidden.
        Assert.False(hint.activeSelf);

        // The story waits for a tap after its first line; five seconds without input show the hint.
        events.Dispatch(new StoryCore.Event.InkStoryInitializedEvent(new Ink.Runtime.Story(File.ReadAllText(TestGame.StoryFile("InkTest.json"))), null));
        // This dialogue matches the mapping and produces "progress SagaMap".
        events.Dispatch(new StoryCore.Event.Stage.Actor.DialogueEvent("Hi"));
        // Six one-second frames pass the 5-second timeout, giving "idle True" and showing the
        // hint.
        TestGame.Frames(6, 1f);
        Assert.True(hint.activeSelf);
        // Escape reaches only "Second", the listener added later, and the input ends the idle
        // state, so "back Second" comes before "idle False".
        Engine.PressKey(KeyCode.Escape);
        TestGame.Frames(1);
        Assert.False(hint.activeSelf);
        // With "Second" inactive, the next Escape goes to "First".
        back[1].SetActive(false);
        Engine.PressKey(KeyCode.Escape);
        TestGame.Frames(1);
        // Adds a complete dispatcher to the scene object and fires it, giving "complete".
        // Destroying the scene afterwards gives "active False".
        scene.GetComponent<UnityCore.Service.Tutorial.DispatchTutorialActiveEvent>().gameObject.AddComponent<UnityCore.Service.Tutorial.DispatchTutorialCompleteEvent>().Dispatch();
        Object.Destroy(scene);
        TestGame.Frames(1);

        Assert.Equal(new[] { "active True", "progress SagaMap", "idle True", "back Second", "idle False", "back First", "complete", "active False" }, seen);

        // The destroyed controller reports nothing more: not the mapped event, nor the Map scene.
        events.Persistent.AddEventHandler<UnityCore.Service.Tutorial.TutorialProgressEvent>(e => seen.Add("after " + e.trigger));
        events.Dispatch(new StoryCore.Event.Stage.Actor.DialogueEvent("Again"));
        Engine.RegisterScene("Map", () => { });
        // Neither the mapped event nor loading Map may make the destroyed controller send
        // progress.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Map");
        TestGame.Frames(1);
        Assert.DoesNotContain(seen, e => e.StartsWith("after"));
    }

    /// <summary>
    /// Each update calls OnFrame, so OnFrame must be set before the receiver is added.
    /// </summary>
    private sealed class Receiver : UnityCore.Service.Update.IUpdateReceiver
    {
        public System.Action OnFrame;

        public void OnUpdate() { OnFrame(); }
    }

    [Fact]
    public void UpdateReceiversMayLeaveTogetherAndQueuedActionsKeepTheirInterval()
    {
        TestGame.StartGame(TestGame.Services(Core, Blockade, TestGame.Updates, Config));
        UnityCore.Service.Update.IUpdateReceiverList<UnityCore.Service.Update.IUpdateReceiver> updates = GlobalState.Get<UnityCore.Service.Update.IUpdateService>().Updates;
        List<string> ran = new List<string>();
        Receiver first = new Receiver(), second = new Receiver(), last = new Receiver();
        first.OnFrame = () => ran.Add("first");
        second.OnFrame = () => ran.Add("second");
        // The last one, called first, takes itself and the first one out.
        last.OnFrame = () => { ran.Add("last"); updates.Remove(last); updates.Remove(first); };
        foreach (Receiver receiver in new[] { first, second, last }) updates.Add(receiver);
        TestGame.Frames(2);
        // Receivers run in reverse order of adding. Frame one runs last, which removes itself and
        // first before first runs, then second. Frame two runs only second.
        Assert.Equal(new[] { "last", "second", "second" }, ran);

        // Items added while the queue waits out the interval after its last item still go one an interval.
        List<float> times = new List<float>();
        // The callback records Time.time, and the queue keeps one second between items.
        UnityCore.Utilities.ActionQueue<string> queue = new UnityCore.Utilities.ActionQueue<string>(item => times.Add(Time.time), 1f);
        queue.Add("one");
        TestGame.Frames(12);
        // Two items are added after the first one has run; they must still be spaced from it and
        // from each other.
        queue.Add("two");
        queue.Add("three");
        TestGame.Frames(30);
        Assert.Equal(3, times.Count);
        // Each gap is just under a second at the least, allowing for frame timing.
        Assert.All(times.Skip(1).Zip(times, (later, earlier) => later - earlier), gap => Assert.True(gap > 0.95f));
    }

    /// <summary>
    /// Builds a definition with one type and one resource name. Serialize returns the object it was
    /// given, so the result can be returned directly.
    /// </summary>
    private static UnityCore.Service.Sound.SoundDefinition Sound(int type, string resource)
    {
        var definition = ScriptableObject.CreateInstance<UnityCore.Service.Sound.SoundDefinition>();
        TestGame.Serialize(definition, "type", type);
        return TestGame.Serialize(definition, "resources", new[] { resource });
    }

    [Fact]
    public void SoundServicePlaysWhatTheSceneAsksWithTheSoundManagersDefinitions()
    {
        // Empty resource files named like the clips the definitions refer to.
        foreach (string file in new[] { "click.wav", "theme.ogg", "chime.wav" }) TestGame.Resource(file, "");
        // The definitions are set on a sound manager that exists before the game starts.
        TestGame.Serialize(new GameObject("Sounds").AddComponent<TJSoundManager>(), "definitions", new List<UnityCore.Service.Sound.SoundDefinition>
        {
            Sound(UnityCore.Service.Sound.SoundType.UI_CLICK, "click"), Sound(100, "theme"), Sound(5, "chime")
        });
        TestGame.StartGame(TestGame.Services(Core, Blockade, Config, Assets, "StoryCore.State.SCUser", "UnityCore.Service.Sound.SoundService"));

        GameObject menu = new GameObject("Menu");
        menu.SetActive(false);
        menu.AddComponent<UnityCore.Service.Sound.UISoundEnabler>();
        UnityEngine.UI.Button button = new GameObject("Button").AddComponent<UnityEngine.UI.Button>();
        button.transform.SetParent(menu.transform);
        UnityCore.Service.Sound.MusicPlayer music = menu.AddComponent<UnityCore.Service.Sound.MusicPlayer>();
        // Serialize returns its target, so the three settings are chained on the music player.
        TestGame.Serialize(TestGame.Serialize(TestGame.Serialize(music, "type", 100), "playOnAwake", true), "loop", true);
        TestGame.Serialize(TestGame.Serialize(menu.AddComponent<UnityCore.Service.Sound.PlaySoundClip>(), "type", 5), "playOnAwake", true);
        menu.SetActive(true);
        TestGame.Frames(3);
        // The first click plays the click sound. After sfxOn is turned off, the second click plays
        // nothing, so only one click source exists.
        button.onClick.Invoke();
        StoryCore.State.SCUser.Get().settings.sfxOn = false;
        button.onClick.Invoke();

        // Takes the first AudioSource found and every source on its object and children. The
        // expected order is theme, chime, then click.
        AudioSource[] sources = Object.FindObjectOfType<AudioSource>().GetComponentsInChildren<AudioSource>();
        Assert.Equal(new[] { "theme", "chime", "click" }, sources.Select(a => a.clip.name));
        Assert.True(sources.All(a => a.isPlaying));
        // Only the music player was set to loop.
        Assert.True(sources[0].loop);

        // A sound manager of a scene that starts once the game is ready adds its definitions and goes.
        TestGame.Resource("bell.wav", "");
        // A second manager created after the game is ready, with a new type 7.
        TJSoundManager later = TestGame.Serialize(new GameObject("Later Sounds").AddComponent<TJSoundManager>(), "definitions",
            new List<UnityCore.Service.Sound.SoundDefinition> { Sound(7, "bell") });
        TestGame.Frames(2);
        Assert.Equal("bell", GlobalState.Get<UnityCore.Service.Sound.ISoundService>().GetSoundByType(7).name);
        // Unity's == treats a destroyed object as null, so this shows the manager destroyed itself
        // after handing over its definition.
        Assert.True(later == null);
    }

    /// <summary>An object of the scene being built, with one component whose serialized fields are set before Awake.</summary>
    private static T Held<T>(string name, params (string field, object value)[] fields) where T : Component
    {
        // Awake only runs on activation, so the fields set while inactive are already in place
        // when the component wakes.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        foreach (var f in fields) TestGame.Serialize(component, f.field, f.value);
        go.SetActive(true);
        return component;
    }

    [Fact]
    public void SceneComponentsDropKeepDelayAndCycleAsTheirSettingsSay()
    {
        TestGame.StartGame(TestGame.Services(Core, Blockade, Config));
        // Not a debug build and running on Android, so the debug-only and iOS-only objects are
        // destroyed.
        Debug.isDebugBuild = false;
        Application.platform = RuntimePlatform.Android;
        var held = new Dictionary<string, Component>();
        List<string> dispatched = new List<string>();
        UnityEngine.UI.Text tip = null;
        // The objects are built when Hub loads, so each component sees Hub as the current scene.
        Engine.RegisterScene("Hub", () =>
        {
            held["debug"] = Held<UnityCore.Component.DestroyIfNotDebug>("Debug");
            held["hub"] = Held<UnityCore.Component.DestroyIfNotInScenes>("HubOnly", ("scenes", new List<string> { "Hub" }));
            held["stage"] = Held<UnityCore.Component.DestroyIfNotInScenes>("StageOnly", ("scenes", new List<string> { "Stage" }));
            held["ios"] = Held<UnityCore.Component.DestroyIfUnsupportedPlatform>("IOSOnly", ("supportedPlatforms", new List<RuntimePlatform> { RuntimePlatform.IPhonePlayer }));
            held["kept"] = Held<UnityCore.Component.DontDestroyOnLoad>("Kept");
            UnityEngine.Events.UnityEvent events = new UnityEngine.Events.UnityEvent();
            events.AddListener(() => dispatched.Add("at " + Time.time));
            held["delay"] = Held<UnityCore.Component.DispatchAfterDelay>("Delay", ("dispatchOnStart", true), ("delay", 2f), ("events", events));
            tip = new GameObject("Tip").AddComponent<UnityEngine.UI.Text>();
            held["tips"] = Held<UnityCore.UI.Text.CyclingText>("Tips", ("strings", new List<string> { "one", "two" }), ("cycleTime", 1f), ("textElement", tip), ("playOnAwake", true));
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Hub");
        TestGame.Frames(2, 0.5f);
        // After two half-second frames, the debug object, the stage-only object and the iOS-only
        // object are gone.
        Assert.Equal(new[] { "delay", "hub", "kept", "tips" }, held.Where(h => h.Value != null).Select(h => h.Key).OrderBy(k => k));
        List<string> texts = new List<string>();
        // Records the text once per half-second frame.
        for (int i = 0; i < 5; i++) { TestGame.Frames(1, 0.5f); texts.Add(tip.text); }

        // The text changes once a second: two, two, one, one, two.
        Assert.Equal(new[] { "two", "two", "one", "one", "two" }, texts);
        // The 2-second delay has passed only once, so the events fired a single time.
        Assert.Single(dispatched);

        // Asked again after it fired, or after being hidden while it waited, the dispatcher fires again; the tips,
        // hidden and shown, cycle again when played.
        ((UnityCore.Component.DispatchAfterDelay)held["delay"]).Dispatch();
        held["delay"].gameObject.SetActive(false);
        held["delay"].gameObject.SetActive(true);
        ((UnityCore.Component.DispatchAfterDelay)held["delay"]).Dispatch();
        held["tips"].gameObject.SetActive(false);
        held["tips"].gameObject.SetActive(true);
        ((UnityCore.UI.Text.CyclingText)held["tips"]).Play();
        texts.Clear();
        for (int i = 0; i < 5; i++) { TestGame.Frames(1, 0.5f); texts.Add(tip.text); }
        // Over the next five half-second frames only one more dispatch lands, giving two in all.
        Assert.Equal(2, dispatched.Count);
        Assert.Equal(new[] { "one", "two" }, texts.Distinct().OrderBy(t => t));
        Engine.RegisterScene("Stage", () => { });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Stage");
        TestGame.Frames(1);
        // Loading Stage removes everything except the object marked DontDestroyOnLoad.
        Assert.Equal(new[] { "kept" }, held.Where(h => h.Value != null).Select(h => h.Key));
    }
}
