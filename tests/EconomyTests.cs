/*
 * Runs the game's currency economy end to end inside xunit. Start builds the popup prefabs and a
 * StoryCoreGame, fills in its serialized setup and ticks the engine until the global state is
 * ready. It then hooks event handlers that write readable lines to the shared Log. Tests act
 * through the real purchasables, store, inbox and debug components, then assert on balances,
 * statistics and Log lines. SaveTickets and AdminGift write files the game reads, and PassTime
 * rewinds the regen timestamp instead of moving any clock. Log is static and shared, so Start
 * clears it and each test's Dispose ends the game.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using gs;
using Host;
using Server;
using StoryCore.Component.Debuggers;
using StoryCore.Component.UI;
using StoryCore.Component.UI.Inbox;
using StoryCore.Component.UI.TextUpdater;
using StoryCore.Service.Store;
using StoryCore.State;
using StoryCore.StoryCoreGame;
using UnityCore;
using UnityCore.Config;
using UnityCore.Service.Analytics;
using UnityCore.Service.Analytics.Events;
using UnityCore.Service.Event;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Popup.Events;
using UnityCore.Service.Popup.Popups;
using UnityCore.Service.Sound;
using UnityCore.Service.Store;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using UnixTime = UnityCore.Utilities.DateTime;

/// <summary>
/// Starts the game as its Splash scene does: StoryCoreGame with the shipped services list, config, platform
/// and environment data from 001_VeltaTor/Assets (so the game-server stand-in), and a popup container whose
/// store, inbox and generic popups are built as their prefabs hold them. <see cref="Log"/> records what the
/// player would see or hear and the events the economy raises.
/// </summary>
internal static class Economy
{
    /// <summary>The shipped config's seconds per regen.</summary>
    public const long Period = 10800;

    /// <summary>
    /// Each line comes from one of Start's handlers. Tests check it with Contains or Last, so order
    /// matters only for Last and for the filtered sequence in the regen test.
    /// </summary>
    public static readonly List<string> Log = new List<string>();

    /// <summary>
    /// Looked up through SCUser.Get() on every access, so these follow whatever user is current,
    /// including after Start(again: true).
    /// </summary>
    public static Tickets Tickets { get { return SCUser.Get().purchasables.tickets; } }
    public static Gems Gems { get { return SCUser.Get().purchasables.gems; } }

    /// <summary>A fresh device, or the same one again.</summary>
    public static void Start(bool again = false)
    {
        // Restart keeps the device's saved files, so a second run reloads persisted balances.
        // Fresh begins without them.
        if (again) TestGame.Restart(); else TestGame.Fresh();
        // Cleared after the reset, so lines from an earlier run in the same test never count
        // toward this one.
        Log.Clear();
        // Starts as a release build. The fake-purchase tests switch it on after Start, and the
        // debug-tools test relies on it staying off.
        Debug.isDebugBuild = false;
        Engine.ResourcesPath = Path.Combine(GameScenes.AssetsFolder, "Resources");
        // Registers the popup prefabs the services show. PopupContainer maps each type number to
        // its prefab.
        PopupContainer();

        StoryCoreGame game = new GameObject("Game").AddComponent<StoryCoreGame>();
        // Serialize writes a named serialized field of the component, as a scene file would set
        // it.
        TestGame.Serialize(game, "bundleName", Application.identifier);
        TestGame.Serialize(game, "config", TestGame.GameConfig());
        TestGame.Serialize(game, "platformDataEntries", new[] { TestGame.Android() });
        TestGame.Serialize(game, "environmentData", TestGame.Asset<EnvironmentData>("EnvironmentData.json"));
        TestGame.Serialize(game, "servicesJSON", new TextAsset(TestGame.Data("Services.json")));
        // One tick lets StoryCoreGame create the global services, so GlobalState.Get can find the
        // event service below.
        Engine.Tick(0.1f);

        // The handlers are added before the three frames that finish start-up. A catch-up ticket
        // refill raised during those frames therefore still reaches Log, as the regen test
        // asserts.
        var events = GlobalState.Get<IEventService>().Persistent;
        // Generic popups add their main text after a colon, e.g. "popup 116 More Gems?: 20 Gems
        // are required to continue!". Other popups end after the title, e.g. "popup 112 INBOX".
        events.AddEventHandler<PopupDisplayedEvent>(e => Log.Add("popup " + e.PopupConfig.Type + " " + e.PopupConfig.title +
            (e.PopupConfig is GenericPopupConfig generic ? ": " + generic.mainText : "")));
        events.AddEventHandler<TicketsChangedEvent>(e => Log.Add("tickets " + e.previous + "->" + e.current));
        events.AddEventHandler<RewardReceivedEvent>(e => Log.Add("reward " + e.ItemID + " " + e.Amount));
        // The same event name exists in two namespaces, and both are logged in one format, so
        // either satisfies a "reward" assertion.
        events.AddEventHandler<StoryCore.Service.Analytics.Events.RewardReceivedEvent>(e => Log.Add("reward " + e.ItemID + " " + e.Amount));
        events.AddEventHandler<GameItemBuyEvent>(e => Log.Add("buy " + e.Currency + " " + e.Amount + " " + e.ItemID));
        events.AddEventHandler<PurchaseFailureEvent>(e => Log.Add("failed " + e.failureReason));
        events.AddEventHandler<PurchaseSuccessEvent>(e => Log.Add("purchased " + e.storeItem.sku));
        events.AddEventHandler<StoreClickEvent>(e => Log.Add("clicked " + e.Identifier));
        // Records only that a sound played, not which sound.
        events.AddEventHandler<PlaySoundEvent>(() => Log.Add("sound"));
        // Tests must not touch SCUser or the services until Ready is true.
        TestGame.Frames(3);
        Assert.True(GlobalState.Ready);
    }

    /// <summary>Closes the popup on screen; the next one in the queue shows.</summary>
    public static void ClosePopup()
    {
        // The close takes effect on the next frame, when the next queued popup displays and its
        // event appends a line to Log.
        GlobalState.Get<IPopupService>().CurrentPopup.Close();
        TestGame.Frames(1);
    }

    /// <summary>
    /// worldPositionStays false keeps the child's local layout. Tests later find these children by
    /// name through transform.Find.
    /// </summary>
    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child.AddComponent<T>();
    }

    /// <summary>Store popups 2, 101 and 102 list the config's stores 0, 1 and 2; 111 is the inbox.</summary>
    private static void PopupContainer()
    {
        // Types 0, 112, 114, 115 and 116 are plain BasicPopups. Per the tests' Log lines, 0 shows
        // purchase results, 112 an empty inbox, 114 an already-subscribed player, and 115 and 116
        // the tickets and gems shortfall prompts.
        TestGame.Popups(false, (0, TestGame.Build<BasicPopup>(true)), (112, TestGame.Build<BasicPopup>(true)), (114, TestGame.Build<BasicPopup>(true)),
            (115, TestGame.Build<BasicPopup>(true)), (116, TestGame.Build<BasicPopup>(true)),
            (2, StorePrefab(0)), (101, StorePrefab(1)), (102, StorePrefab(2)), (111, InboxPrefab()));
    }

    /// <summary>
    /// Each store popup shows the config's store at storeIndex. Normal entries go under the Content
    /// child and featured ones under Featured, and the store test reads them back by those names.
    /// </summary>
    private static SCStorePopup StorePrefab(int storeIndex)
    {
        return TestGame.Build<SCStorePopup>(true, popup =>
        {
            TestGame.Serialize(popup, "storeIndex", storeIndex);
            TestGame.Serialize(popup, "scrollingContent", Child<RectTransform>(popup.gameObject, "Content"));
            TestGame.Serialize(popup, "featuredContainer", Child<RectTransform>(popup.gameObject, "Featured"));
            TestGame.Serialize(popup, "itemClickDispatcher", popup.gameObject.AddComponent<StoreClickEventDispatcher>());
            // Normal and featured entries share one layout, but each field gets its own separately
            // built prefab.
            TestGame.Serialize(popup, "storeEntryPrefab", EntryPrefab());
            TestGame.Serialize(popup, "featuredEntryPrefab", EntryPrefab());
        });
    }

    /// <summary>
    /// The store writes the price into the Price child and the amount into Amount, e.g. "$1.99" and
    /// "20 Gems".
    /// </summary>
    private static GameObject EntryPrefab()
    {
        return TestGame.Build<SCStoreItemEntry>(true, entry =>
        {
            TestGame.Serialize(entry, "buyButton", entry.gameObject.AddComponent<Button>());
            TestGame.Serialize(entry, "buyButtonText", Child<Text>(entry.gameObject, "Price"));
            TestGame.Serialize(entry, "coinText", Child<Text>(entry.gameObject, "Amount"));
            TestGame.Serialize(entry, "image", entry.gameObject.AddComponent<Image>());
        }).gameObject;
    }

    /// <summary>
    /// The message prefab is built first and handed to the viewer. The viewer copies it under
    /// Messages once per message and writes "count / maxMessages" into Count, e.g. "2 / 10".
    /// </summary>
    private static BasicPopup InboxPrefab()
    {
        InboxMessage message = TestGame.Build<InboxMessage>(true, m =>
        {
            TestGame.Serialize(m, "messageText", Child<Text>(m.gameObject, "Subject"));
            TestGame.Serialize(m, "profilePic", m.gameObject.AddComponent<Image>());
            TestGame.Serialize(m, "acceptAndSendButton", m.gameObject.AddComponent<Button>());
        });
        return TestGame.Build<BasicPopup>(true, popup =>
        {
            InboxViewer viewer = popup.gameObject.AddComponent<InboxViewer>();
            // This value is the denominator shown in Count.
            TestGame.Serialize(viewer, "maxMessages", 10);
            TestGame.Serialize(viewer, "maxMessageDisplayText", Child<Text>(popup.gameObject, "Count"));
            TestGame.Serialize(viewer, "inboxMessagePrefab", message.gameObject);
            TestGame.Serialize(viewer, "inboxMessageParentTransform", Child<RectTransform>(popup.gameObject, "Messages"));
        });
    }

    /// <summary>A fresh device with these balances saved on it before the game starts.</summary>
    public static void SaveTickets(long quantity, long lastTimeTicketAwarded)
    {
        // Fresh wipes the device before the file is written, so the next Start(again: true) reads
        // these balances instead of the config's starting ones.
        TestGame.Fresh();
        Directory.CreateDirectory(Application.persistentDataPath);
        // The purchasables entry is itself a JSON string nested in the file's JSON object, so its
        // quotes are escaped one level deeper. Only the tickets' quantity and
        // lastTimeTicketAwarded are set.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), "{\"purchasables\":\"{\\\"tickets\\\":{\\\"quantity\\\":" + quantity +
            ",\\\"lastTimeTicketAwarded\\\":" + lastTimeTicketAwarded + "}}\"}");
    }

    /// <summary>Moves the regen clock back, as if the time had passed.</summary>
    public static void PassTime(long seconds)
    {
        // Subtracting from the timestamp makes the next regen check see that many more elapsed
        // seconds. For example, PassTime(Period) on a timestamp of now makes one ticket due.
        Tickets.SetValue("lastTimeTicketAwarded", Tickets.lastTimeTicketAwarded - seconds);
    }

    /// <summary>A message an admin left in this player's inbox on the server.</summary>
    public static void AdminGift(string subType, long quantity)
    {
        // The server keeps one JSON list per client id under inbox. A missing file is treated as
        // an empty inbox.
        string file = Path.Combine(GameServer.Folder, "inbox", GS.Api.ClientId + ".json");
        List<object> inbox = File.Exists(file) ? gs.data.JSON.LaxParse<List<object>>(File.ReadAllText(file)) : new List<object>();
        // Ids follow the list length, so two gifts become "gift0" and "gift1". Accepting grants
        // the nested subType and quantity, e.g. "Gems" and 4 log "reward Gems 4".
        inbox.Add(gs.data.Data.Obj("id", "gift" + inbox.Count, "type", "adminGift", "fromId", "admin", "subject", "A gift",
            "timestamp", 0L, "data", gs.data.Data.Obj("type", "gift", "subType", subType, "quantity", quantity, "isFree", true)));
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, gs.data.JSON.Stringify(inbox));
    }

    /// <summary>
    /// Reads the file AdminGift writes. File.ReadAllText throws if this client has no inbox file
    /// yet.
    /// </summary>
    public static int ServerInboxCount()
    {
        return gs.data.JSON.LaxParse<List<object>>(File.ReadAllText(Path.Combine(GameServer.Folder, "inbox", GS.Api.ClientId + ".json"))).Count;
    }
}

/// <summary>
/// Tests in the Engine collection run one at a time, so they never overlap on the engine's static
/// state.
/// </summary>
[Collection("Engine")]
public class EconomyTests : System.IDisposable
{
    /// <summary>
    /// Ends the game after each test, so the next Start begins from a clean engine.
    /// </summary>
    public void Dispose() { TestGame.End(); }

    [Fact]
    public void BalancesStartAtTheConfigPersistOnTheDeviceAndShowInTheHud()
    {
        Economy.Start();
        GameObject hud = new GameObject("HUD");
        Text gemsText = Economy.Child<Text>(hud, "Gems");
        GemsTextUpdater gemsUpdater = gemsText.gameObject.AddComponent<GemsTextUpdater>();
        TestGame.Serialize(gemsUpdater, "format", "{0}");
        TestGame.Serialize(gemsUpdater, "fields", new[] { "quantity" });
        Text ticketsText = Economy.Child<Text>(hud, "Tickets");
        TicketsTextUpdater ticketsUpdater = ticketsText.gameObject.AddComponent<TicketsTextUpdater>();
        TestGame.Serialize(ticketsUpdater, "format", "{0}");
        TestGame.Serialize(ticketsUpdater, "fields", new[] { "quantity" });
        DisableIfSubscribed subscriberView = hud.AddComponent<DisableIfSubscribed>();
        TestGame.Serialize(subscriberView, "textfield", ticketsText);
        Image infinity = Economy.Child<Image>(hud, "Infinity");
        TestGame.Serialize(subscriberView, "infinity", infinity);
        TestGame.Frames(1);

        // A fresh device shows the config's starting 10 gems and 3 tickets. An unsubscribed player
        // sees the count, and the infinity image stays hidden.
        Assert.Equal("10", gemsText.text);
        Assert.Equal("3", ticketsText.text);
        Assert.True(ticketsText.gameObject.activeSelf);
        Assert.False(infinity.gameObject.activeSelf);

        // At 0 tickets the text switches from a count to the countdown to the next ticket. Period
        // 10800 s reads 3:00:00, or 2:59:59 or 2:59:58 once a second or two of frames has elapsed.
        Economy.Gems.quantity = 7;
        Economy.Tickets.quantity = 0;
        TestGame.Frames(1);
        Assert.Equal("7", gemsText.text);
        Assert.Matches("^(3:00:00|2:59:5[89])$", ticketsText.text);

        // Takes effect without a frame: the view hides the tickets text and shows the infinity
        // image at once.
        SCUser.Get().subscribed = true;
        Assert.False(ticketsText.gameObject.activeSelf);
        Assert.True(infinity.gameObject.activeSelf);

        // A destroyed tickets text no longer follows the tickets.
        Object.Destroy(hud);
        TestGame.Frames(1);
        string shown = ticketsText.text;
        Economy.Tickets.quantity = 1;
        Assert.Equal(shown, ticketsText.text);
        // The restart keeps the device's files, and 7 gems and 0 tickets come back instead of the
        // starting 10 and 3.
        Economy.Tickets.quantity = 0;
        Economy.Start(again: true);
        Assert.Equal(7L, Economy.Gems.quantity);
        Assert.Equal(0L, Economy.Tickets.quantity);
    }

    [Fact]
    public void SpendingChargesGemsAlwaysTicketsUnlessSubscribedOrOffersMore()
    {
        Economy.Start();
        Purchasables purchasables = SCUser.Get().purchasables;
        int successes = 0;

        // The first argument is tickets and the second gems. Starting from 3 tickets and 10 gems,
        // this leaves 2 and 8, counts both in statistics and raises one buy event per currency.
        purchasables.SpendOrShowStore(1, 2, "1_CH1", () => successes++);
        Assert.Equal(8L, Economy.Gems.quantity);
        Assert.Equal(2L, Economy.Tickets.quantity);
        Assert.Equal(2L, SCUser.Get().statistics.gemsSpent);
        Assert.Equal(1L, SCUser.Get().statistics.ticketsSpent);
        Assert.Contains("buy gems 2 1_CH1", Economy.Log);
        Assert.Contains("buy tickets 1 1_CH1", Economy.Log);
        Assert.Contains("sound", Economy.Log);

        // 20 gems exceed the 8 held, and 3 tickets exceed the 2 held, so neither call succeeds.
        // Both popups queue, gems first, and the tickets one shows after the gems one closes.
        purchasables.SpendOrShowStore(0, 20, () => successes++);
        purchasables.SpendOrShowStore(3, 0, () => successes++);
        Assert.Equal(1, successes);
        Assert.Equal("popup 116 More Gems?: 20 Gems are required to continue!", Economy.Log.Last());
        Economy.ClosePopup();
        Assert.Equal("popup 115 More Tickets?: 3 Tickets are required to continue!", Economy.Log.Last());

        // A subscriber pays gems but no tickets: 5 tickets and 1 gem leave tickets at 2 and gems
        // at 7, and ticketsSpent stays 1.
        SCUser.Get().subscribed = true;
        purchasables.SpendOrShowStore(5, 1, () => successes++);
        Assert.Equal(2, successes);
        Assert.Equal(7L, Economy.Gems.quantity);
        Assert.Equal(2L, Economy.Tickets.quantity);
        Assert.Equal(1L, SCUser.Get().statistics.ticketsSpent);

        // A subscriber short of gems, and of tickets too, is offered gems.
        Economy.ClosePopup();
        purchasables.SpendOrShowStore(5, 20, () => successes++);
        Assert.Equal("popup 116 More Gems?: 20 Gems are required to continue!", Economy.Log.Last());
    }

    [Fact]
    public void TicketsCatchUpAtStartToTheCapAndRegenerateWhileBelowIt()
    {
        // Five and a half periods ago. Catching up moves the clock by whole periods only, so the
        // leftover half period stays pending.
        long then = UnixTime.GetUnixTime() - 5 * Economy.Period - Economy.Period / 2;
        Economy.SaveTickets(1, then);
        Economy.Start(again: true);

        // Five whole periods passed: the cap trims them to two tickets, the clock moves all five.
        Assert.Equal(3L, Economy.Tickets.quantity);
        Assert.Equal(then + 5 * Economy.Period, Economy.Tickets.lastTimeTicketAwarded);
        Assert.Contains("reward tickets_refill 2", Economy.Log);
        // At the cap of 3 the countdown reads -1.
        Assert.Equal(-1L, Economy.Tickets.secondsUntilNextRegen);

        // Dropping to 2 starts regen, but three one-second frames are far short of the
        // 10800-second period.
        Economy.Tickets.quantity = 2;
        TestGame.Frames(3, 1f);
        Assert.Equal(2L, Economy.Tickets.quantity);
        Economy.PassTime(Economy.Period);
        TestGame.Frames(2, 1f);
        Assert.Equal(3L, Economy.Tickets.quantity);
        // Skip(1) drops the one matching start-up line, the catch-up reward. What remains is the
        // drop to 2, the regen to 3 and its reward, in that order.
        Assert.Equal(new[] { "tickets 3->2", "tickets 2->3", "reward tickets_refill 1" },
            Economy.Log.Where(line => line.StartsWith("tickets") || line.StartsWith("reward")).Skip(1));

        // At the cap nothing more comes.
        Economy.PassTime(Economy.Period);
        TestGame.Frames(2, 1f);
        Assert.Equal(3L, Economy.Tickets.quantity);
    }

    /// <summary>Issue 12 item 1: regeneration went on only for one ticket.</summary>
    [Fact]
    public void RegenerationGoesOnTicketAfterTicket()
    {
        Economy.SaveTickets(0, UnixTime.GetUnixTime());
        Economy.Start(again: true);

        // Starting empty with the clock at now, each rewound period plus two frames adds exactly
        // one ticket, up to the cap of 3.
        for (long expected = 1; expected <= 3; expected++)
        {
            Economy.PassTime(Economy.Period);
            TestGame.Frames(2, 1f);
            Assert.Equal(expected, Economy.Tickets.quantity);
        }
    }

    [Fact]
    public void StoreListsTheSkusAndAnUnpaidPurchaseFailsWithoutChangingBalances()
    {
        Economy.Start();
        // PurchaseGems opens store popup 2, which lists the config's store 0: two normal entries
        // and a featured one.
        new GameObject("Buttons").AddComponent<PurchaseGems>().Buy();
        TestGame.Frames(1);

        Assert.Equal("popup 2 : ", Economy.Log.Last());
        GameObject store = GlobalState.Get<IPopupService>().CurrentPopup.GameObject;
        Transform content = store.transform.Find("Content");
        Assert.Equal(2, content.childCount);
        Assert.Equal("20 Gems", content.GetChild(0).Find("Amount").GetComponent<Text>().text);
        Assert.Equal("$1.99", content.GetChild(0).Find("Price").GetComponent<Text>().text);
        Transform featured = store.transform.Find("Featured");
        Assert.Equal("60 Gems", featured.GetChild(0).Find("Amount").GetComponent<Text>().text);

        // Clicking the featured 60-gem entry logs its identifier, then fails because purchasing is
        // unavailable. The store closes, a type-0 failure popup follows, and balances stay
        // unchanged.
        featured.GetChild(0).GetComponent<Button>().onClick.Invoke();
        TestGame.Frames(2);

        Assert.Contains("clicked com.veltator.stories.gems_60", Economy.Log);
        Assert.Contains("failed PurchasingUnavailable", Economy.Log);
        // Unity's overloaded == makes a destroyed GameObject equal null, so this checks that the
        // store popup was destroyed.
        Assert.True(store == null);
        Assert.Contains("popup 0 Purchase Failed: Unable to make purchase.", Economy.Log);
        Assert.Equal(10L, Economy.Gems.quantity);
        Assert.Equal(3L, Economy.Tickets.quantity);
        Assert.Equal(0L, SCUser.Get().hasPaid);

        // A purchase the store delivers still needs a valid receipt, which none is.
        UnityPurchasing.DeliverPurchaseForTest("com.veltator.stories.gems_20", "{\"Store\":\"GooglePlay\",\"TransactionID\":\"t1\"}");
        Assert.Equal("failed SignatureInvalid", Economy.Log.Last());
        Assert.Equal(10L, Economy.Gems.quantity);

        new GameObject("Restore").AddComponent<PurchaseRestorer>().Restore();
        Economy.ClosePopup();
        // The tickets button opens store 1 as popup 101, whose Featured child holds a single
        // entry.
        new GameObject("Tickets").AddComponent<PurchaseTickets>().Buy();
        TestGame.Frames(1);
        Assert.Equal("popup 101 : ", Economy.Log.Last());
        Assert.Equal(1, GlobalState.Get<IPopupService>().CurrentPopup.GameObject.transform.Find("Featured").childCount);
        Economy.ClosePopup();
        PurchaseSubscriptions subscriptions = new GameObject("Subscriptions").AddComponent<PurchaseSubscriptions>();
        subscriptions.Buy();
        TestGame.Frames(1);
        Assert.Equal("popup 102 : ", Economy.Log.Last());
        Economy.ClosePopup();
        // Once the player is subscribed, the subscriptions button shows popup 114 instead of the
        // subscription store.
        SCUser.Get().subscribed = true;
        subscriptions.Buy();
        TestGame.Frames(1);
        Assert.Equal("popup 114 ", Economy.Log.Last());
    }

    [Fact]
    public void RewardsOfATestsOwnFakePurchaseGoToTheirBalancesWithPopupsAndSounds()
    {
        Economy.Start();
        // Both flags must be set for BuySKU to grant without a store: a debug build and the
        // config's fakePurchasesOnDebugBuild.
        Debug.isDebugBuild = true;
        UnityCore.Model.UnityCoreConfig.Get().stores.fakePurchasesOnDebugBuild = true;
        IStoreService store = GlobalState.Get<IStoreService>();

        // A 20-gem pack on top of the starting 10 gives 30, with a sound and a success popup.
        store.BuySKU("com.veltator.stories.gems_20");
        Assert.Equal(30L, Economy.Gems.quantity);
        Assert.Contains("sound", Economy.Log);
        Assert.Contains("popup 0 Success!: You've just received 20 Gems!", Economy.Log);

        store.BuySKU("com.veltator.stories.subscription_weekly");
        Assert.True(SCUser.Get().subscribed);
        while (GlobalState.Get<IPopupService>().CurrentPopup != null) Economy.ClosePopup();
        Assert.Contains("popup 0 Subscribed!: Congratulations! Your subscription has been activated.", Economy.Log);
    }

    /// <summary>Issue 12 item 3: each bundled item is reported as itself.</summary>
    [Fact]
    public void ABundledItemIsGrantedAndReportedWithItsOwnTypeAndQuantity()
    {
        Economy.Start();
        Debug.isDebugBuild = true;
        UnityCore.Model.UnityCoreConfig.Get().stores.fakePurchasesOnDebugBuild = true;

        // The tickets pack also carries 10 gems. Tickets go from 3 to 18, gems from 10 to 20, and
        // the gems are logged under their own type and amount.
        GlobalState.Get<IStoreService>().BuySKU("com.veltator.stories.tickets_15");

        Assert.Equal(18L, Economy.Tickets.quantity);
        Assert.Equal(20L, Economy.Gems.quantity);
        Assert.Contains("reward Gems 10", Economy.Log);
    }

    [Fact]
    public void InboxGiftsAreAcceptedThroughTheRewardServiceAndDeletedOnTheServer()
    {
        Economy.Start();
        InboxButton button = new GameObject("Inbox").AddComponent<InboxButton>();
        // With no messages on the server, the inbox shows as popup 112 rather than the
        // message-list popup 111.
        button.ShowInbox();
        TestGame.Frames(2);
        Assert.Equal("popup 112 INBOX", Economy.Log.Last());
        Economy.ClosePopup();

        // Gifts written to the server file are fetched the next time the inbox opens.
        Economy.AdminGift("Gems", 4);
        Economy.AdminGift("Tickets", 2);
        button.ShowInbox();
        TestGame.Frames(2);
        Assert.Equal("popup 111 INBOX", Economy.Log.Last());
        GameObject inbox = GlobalState.Get<IPopupService>().CurrentPopup.GameObject;
        Assert.Equal(2, inbox.transform.Find("Messages").childCount);
        Assert.Equal("2 / 10", inbox.transform.Find("Count").GetComponent<Text>().text);

        // AcceptAll grants each gift as a reward, 10+4 gems and 3+2 tickets. It deletes the gifts
        // from the server file and empties the list and the count.
        inbox.GetComponent<InboxViewer>().AcceptAll();
        TestGame.Frames(2);

        Assert.Equal(14L, Economy.Gems.quantity);
        Assert.Equal(5L, Economy.Tickets.quantity);
        Assert.Contains("reward Gems 4", Economy.Log);
        Assert.Contains("reward Tickets 2", Economy.Log);
        Assert.Equal(0, Economy.ServerInboxCount());
        Assert.Equal("0 / 10", inbox.transform.Find("Count").GetComponent<Text>().text);
        Assert.Equal(0, inbox.transform.Find("Messages").childCount);
    }

    [Fact]
    public void MoneyDebugToolsSetBalancesAndFlagsButFakeBuyingNeedsADebugBuild()
    {
        Economy.Start();
        GameObject tools = new GameObject("Debug");
        tools.AddComponent<SetGems>().SetGemsTo("42");
        // A value that is not a number leaves gems at 42.
        tools.GetComponent<SetGems>().SetGemsTo("many");
        tools.AddComponent<SetTickets>().SetTicketsTo("7");
        Assert.Equal(42L, Economy.Gems.quantity);
        Assert.Equal(7L, Economy.Tickets.quantity);

        SubscriptionToggler subscription = tools.AddComponent<SubscriptionToggler>();
        Toggle subscribedToggle = Economy.Child<Toggle>(tools, "Subscribed");
        TestGame.Serialize(subscription, "toggle", subscribedToggle);
        FakeBuyToggler fakeBuy = tools.AddComponent<FakeBuyToggler>();
        Toggle fakeBuyToggle = Economy.Child<Toggle>(tools, "FakeBuy");
        // FakeBuy is switched on first, yet after one frame both toggles read off, matching an
        // unsubscribed player and a release build.
        fakeBuyToggle.isOn = true;
        TestGame.Serialize(fakeBuy, "toggle", fakeBuyToggle);
        TestGame.Frames(1);
        Assert.False(subscribedToggle.isOn);
        Assert.False(fakeBuyToggle.isOn);

        subscription.SetNewValue(true);
        Assert.True(SCUser.Get().subscribed);
        // In a release build the purchase is not faked even with this switched on. It fails with
        // PurchasingUnavailable and leaves 42 gems.
        fakeBuy.SetNewValue(true);
        GlobalState.Get<IStoreService>().BuySKU("com.veltator.stories.gems_20");
        TestGame.Frames(1);
        Assert.Equal(42L, Economy.Gems.quantity);
        Assert.Contains("failed PurchasingUnavailable", Economy.Log);
    }
}
