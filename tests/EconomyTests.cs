using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using gs;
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
    private static string Assets([CallerFilePath] string testFile = null)
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(testFile), "..", "001_VeltaTor", "Assets"));
    }

    private static string Data(string file)
    {
        return File.ReadAllText(Path.Combine(Assets(), "Data", file));
    }

    /// <summary>The shipped config's seconds per regen.</summary>
    public const long Period = 10800;

    public static readonly List<string> Log = new List<string>();

    public static Tickets Tickets { get { return SCUser.Get().purchasables.tickets; } }
    public static Gems Gems { get { return SCUser.Get().purchasables.gems; } }

    /// <summary>A fresh device, or the same one again when <paramref name="folder"/> is given.</summary>
    public static void Start(string folder = null)
    {
        if (GlobalState.Instance != null) GlobalState.Destroy();
        Engine.Reset();
        Log.Clear();
        Debug.isDebugBuild = false;
        Application.persistentDataPath = folder ?? Path.Combine(Path.GetTempPath(), "economy-tests-" + System.Guid.NewGuid().ToString("N"));
        Application.internetReachability = NetworkReachability.NotReachable;
        Engine.ResourcesPath = Path.Combine(Assets(), "Resources");
        PopupContainer();

        StoryCoreGame game = new GameObject("Game").AddComponent<StoryCoreGame>();
        Serialize(game, "bundleName", Application.identifier);
        Serialize(game, "config", Asset<TJGameConfig>("TJGameConfig.json"));
        Serialize(game, "platformDataEntries", new[] { Asset<PlatformData>(Path.Combine("PlatformData", "Android.json")) });
        Serialize(game, "environmentData", Asset<EnvironmentData>("EnvironmentData.json"));
        Serialize(game, "servicesJSON", new TextAsset(Data("Services.json")));
        Engine.Tick(0.1f);

        var events = GlobalState.Get<IEventService>().Persistent;
        events.AddEventHandler<PopupDisplayedEvent>(e => Log.Add("popup " + e.PopupConfig.Type + " " + e.PopupConfig.title +
            (e.PopupConfig is GenericPopupConfig generic ? ": " + generic.mainText : "")));
        events.AddEventHandler<TicketsChangedEvent>(e => Log.Add("tickets " + e.previous + "->" + e.current));
        events.AddEventHandler<RewardReceivedEvent>(e => Log.Add("reward " + e.ItemID + " " + e.Amount));
        events.AddEventHandler<StoryCore.Service.Analytics.Events.RewardReceivedEvent>(e => Log.Add("reward " + e.ItemID + " " + e.Amount));
        events.AddEventHandler<GameItemBuyEvent>(e => Log.Add("buy " + e.Currency + " " + e.Amount + " " + e.ItemID));
        events.AddEventHandler<PurchaseFailureEvent>(e => Log.Add("failed " + e.failureReason));
        events.AddEventHandler<PurchaseSuccessEvent>(e => Log.Add("purchased " + e.storeItem.sku));
        events.AddEventHandler<StoreClickEvent>(e => Log.Add("clicked " + e.Identifier));
        events.AddEventHandler<PlaySoundEvent>(() => Log.Add("sound"));
        Frames(3);
        Assert.True(GlobalState.Ready);
    }

    private static T Asset<T>(string file) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        JsonUtility.FromJsonOverwrite(Data(file), asset);
        return asset;
    }

    public static void Frames(int count, float seconds = 0.1f)
    {
        for (int i = 0; i < count; i++) Engine.Tick(seconds);
    }

    /// <summary>Closes the popup on screen; the next one in the queue shows.</summary>
    public static void ClosePopup()
    {
        GlobalState.Get<IPopupService>().CurrentPopup.Close();
        Frames(1);
    }

    /// <summary>Sets a serialized field the way Unity's loading of a scene or prefab would.</summary>
    public static void Serialize(object target, string field, object value)
    {
        for (System.Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null) { info.SetValue(target, value); return; }
        }
        throw new System.MissingFieldException(target.GetType().Name, field);
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child.AddComponent<T>();
    }

    /// <summary>Store popups 2, 101 and 102 list the config's stores 0, 1 and 2; 111 is the inbox.</summary>
    private static void PopupContainer()
    {
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        List<PopupDefinition> definitions = new List<PopupDefinition>();
        foreach (int type in new[] { 0, 112, 114, 115, 116 })
            definitions.Add(Definition(type, Child<BasicPopup>(prefabs, "Popup " + type).gameObject));
        definitions.Add(Definition(2, StorePrefab(prefabs, 0)));
        definitions.Add(Definition(101, StorePrefab(prefabs, 1)));
        definitions.Add(Definition(102, StorePrefab(prefabs, 2)));
        definitions.Add(Definition(111, InboxPrefab(prefabs)));

        PopupFactory factory = ScriptableObject.CreateInstance<PopupFactory>();
        Serialize(factory, "definitions", definitions);
        PopupContainer container = new GameObject("Popups").AddComponent<PopupContainer>();
        Serialize(container, "popupFactory", factory);
        Serialize(container, "popupOverlay", Child<Image>(container.gameObject, "Overlay").gameObject);
    }

    private static PopupDefinition Definition(int type, GameObject prefab)
    {
        PopupDefinition definition = ScriptableObject.CreateInstance<PopupDefinition>();
        Serialize(definition, "type", type);
        Serialize(definition, "prefab", prefab);
        return definition;
    }

    private static GameObject StorePrefab(GameObject prefabs, int storeIndex)
    {
        SCStorePopup popup = Child<SCStorePopup>(prefabs, "Store " + storeIndex);
        Serialize(popup, "storeIndex", storeIndex);
        Serialize(popup, "scrollingContent", Child<RectTransform>(popup.gameObject, "Content"));
        Serialize(popup, "featuredContainer", Child<RectTransform>(popup.gameObject, "Featured"));
        Serialize(popup, "itemClickDispatcher", popup.gameObject.AddComponent<StoreClickEventDispatcher>());
        Serialize(popup, "storeEntryPrefab", EntryPrefab(prefabs));
        Serialize(popup, "featuredEntryPrefab", EntryPrefab(prefabs));
        return popup.gameObject;
    }

    private static GameObject EntryPrefab(GameObject prefabs)
    {
        SCStoreItemEntry entry = Child<SCStoreItemEntry>(prefabs, "Entry");
        Serialize(entry, "buyButton", entry.gameObject.AddComponent<Button>());
        Serialize(entry, "buyButtonText", Child<Text>(entry.gameObject, "Price"));
        Serialize(entry, "coinText", Child<Text>(entry.gameObject, "Amount"));
        Serialize(entry, "image", entry.gameObject.AddComponent<Image>());
        return entry.gameObject;
    }

    private static GameObject InboxPrefab(GameObject prefabs)
    {
        InboxMessage message = Child<InboxMessage>(prefabs, "Message");
        Serialize(message, "messageText", Child<Text>(message.gameObject, "Subject"));
        Serialize(message, "profilePic", message.gameObject.AddComponent<Image>());
        Serialize(message, "acceptAndSendButton", message.gameObject.AddComponent<Button>());

        BasicPopup popup = Child<BasicPopup>(prefabs, "Inbox");
        InboxViewer viewer = popup.gameObject.AddComponent<InboxViewer>();
        Serialize(viewer, "maxMessages", 10);
        Serialize(viewer, "maxMessageDisplayText", Child<Text>(popup.gameObject, "Count"));
        Serialize(viewer, "inboxMessagePrefab", message.gameObject);
        Serialize(viewer, "inboxMessageParentTransform", Child<RectTransform>(popup.gameObject, "Messages"));
        return popup.gameObject;
    }

    /// <summary>Saved balances on the device before the game starts.</summary>
    public static void SaveTickets(string folder, long quantity, long lastTimeTicketAwarded)
    {
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"), "{\"purchasables\":\"{\\\"tickets\\\":{\\\"quantity\\\":" + quantity +
            ",\\\"lastTimeTicketAwarded\\\":" + lastTimeTicketAwarded + "}}\"}");
    }

    /// <summary>Moves the regen clock back, as if the time had passed.</summary>
    public static void PassTime(long seconds)
    {
        Tickets.SetValue("lastTimeTicketAwarded", Tickets.lastTimeTicketAwarded - seconds);
    }

    /// <summary>A message an admin left in this player's inbox on the server.</summary>
    public static void AdminGift(string subType, long quantity)
    {
        string file = Path.Combine(GameServer.Folder, "inbox", GS.Api.ClientId + ".json");
        List<object> inbox = File.Exists(file) ? gs.data.JSON.LaxParse<List<object>>(File.ReadAllText(file)) : new List<object>();
        inbox.Add(gs.data.Data.Obj("id", "gift" + inbox.Count, "type", "adminGift", "fromId", "admin", "subject", "A gift",
            "timestamp", 0L, "data", gs.data.Data.Obj("type", "gift", "subType", subType, "quantity", quantity, "isFree", true)));
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, gs.data.JSON.Stringify(inbox));
    }

    public static int ServerInboxCount()
    {
        return gs.data.JSON.LaxParse<List<object>>(File.ReadAllText(Path.Combine(GameServer.Folder, "inbox", GS.Api.ClientId + ".json"))).Count;
    }
}

[Collection("Engine")]
public class EconomyTests : System.IDisposable
{
    public void Dispose()
    {
        if (GlobalState.Instance != null) GlobalState.Destroy();
        Engine.Reset();
        Debug.isDebugBuild = true;
        Directory.Delete(Application.persistentDataPath, true);
    }

    [Fact]
    public void BalancesStartAtTheConfigPersistOnTheDeviceAndShowInTheHud()
    {
        Economy.Start();
        GameObject hud = new GameObject("HUD");
        Text gemsText = Economy.Child<Text>(hud, "Gems");
        GemsTextUpdater gemsUpdater = gemsText.gameObject.AddComponent<GemsTextUpdater>();
        Economy.Serialize(gemsUpdater, "format", "{0}");
        Economy.Serialize(gemsUpdater, "fields", new[] { "quantity" });
        Text ticketsText = Economy.Child<Text>(hud, "Tickets");
        TicketsTextUpdater ticketsUpdater = ticketsText.gameObject.AddComponent<TicketsTextUpdater>();
        Economy.Serialize(ticketsUpdater, "format", "{0}");
        Economy.Serialize(ticketsUpdater, "fields", new[] { "quantity" });
        DisableIfSubscribed subscriberView = hud.AddComponent<DisableIfSubscribed>();
        Economy.Serialize(subscriberView, "textfield", ticketsText);
        Image infinity = Economy.Child<Image>(hud, "Infinity");
        Economy.Serialize(subscriberView, "infinity", infinity);
        Economy.Frames(1);

        Assert.Equal("10", gemsText.text);
        Assert.Equal("3", ticketsText.text);
        Assert.True(ticketsText.gameObject.activeSelf);
        Assert.False(infinity.gameObject.activeSelf);

        Economy.Gems.quantity = 7;
        Economy.Tickets.quantity = 0;
        Economy.Frames(1);
        Assert.Equal("7", gemsText.text);
        Assert.Matches("^(3:00:00|2:59:5[89])$", ticketsText.text);

        SCUser.Get().subscribed = true;
        Assert.False(ticketsText.gameObject.activeSelf);
        Assert.True(infinity.gameObject.activeSelf);

        Object.Destroy(hud);
        Economy.Frames(1);
        Economy.Start(Application.persistentDataPath);
        Assert.Equal(7L, Economy.Gems.quantity);
        Assert.Equal(0L, Economy.Tickets.quantity);
    }

    [Fact]
    public void SpendingChargesGemsAlwaysTicketsUnlessSubscribedOrOffersMore()
    {
        Economy.Start();
        Purchasables purchasables = SCUser.Get().purchasables;
        int successes = 0;

        purchasables.SpendOrShowStore(1, 2, "1_CH1", () => successes++);
        Assert.Equal(8L, Economy.Gems.quantity);
        Assert.Equal(2L, Economy.Tickets.quantity);
        Assert.Equal(2L, SCUser.Get().statistics.gemsSpent);
        Assert.Equal(1L, SCUser.Get().statistics.ticketsSpent);
        Assert.Contains("buy gems 2 1_CH1", Economy.Log);
        Assert.Contains("buy tickets 1 1_CH1", Economy.Log);
        Assert.Contains("sound", Economy.Log);

        purchasables.SpendOrShowStore(0, 20, () => successes++);
        purchasables.SpendOrShowStore(3, 0, () => successes++);
        Assert.Equal(1, successes);
        Assert.Equal("popup 116 More Gems?: 20 Gems are required to continue!", Economy.Log.Last());
        Economy.ClosePopup();
        Assert.Equal("popup 115 More Tickets?: 3 Tickets are required to continue!", Economy.Log.Last());

        SCUser.Get().subscribed = true;
        purchasables.SpendOrShowStore(5, 1, () => successes++);
        Assert.Equal(2, successes);
        Assert.Equal(7L, Economy.Gems.quantity);
        Assert.Equal(2L, Economy.Tickets.quantity);
        Assert.Equal(1L, SCUser.Get().statistics.ticketsSpent);
    }

    [Fact]
    public void TicketsCatchUpAtStartToTheCapAndRegenerateWhileBelowIt()
    {
        string folder = Path.Combine(Path.GetTempPath(), "economy-tests-" + System.Guid.NewGuid().ToString("N"));
        long then = UnixTime.GetUnixTime() - 5 * Economy.Period - Economy.Period / 2;
        Economy.SaveTickets(folder, 1, then);
        Economy.Start(folder);

        // Five whole periods passed: the cap trims them to two tickets, the clock moves all five.
        Assert.Equal(3L, Economy.Tickets.quantity);
        Assert.Equal(then + 5 * Economy.Period, Economy.Tickets.lastTimeTicketAwarded);
        Assert.Contains("reward tickets_refill 2", Economy.Log);
        Assert.Equal(-1L, Economy.Tickets.secondsUntilNextRegen);

        Economy.Tickets.quantity = 2;
        Economy.Frames(3, 1f);
        Assert.Equal(2L, Economy.Tickets.quantity);
        Economy.PassTime(Economy.Period);
        Economy.Frames(2, 1f);
        Assert.Equal(3L, Economy.Tickets.quantity);
        Assert.Equal(new[] { "tickets 3->2", "tickets 2->3", "reward tickets_refill 1" },
            Economy.Log.Where(line => line.StartsWith("tickets") || line.StartsWith("reward")).Skip(1));

        // At the cap nothing more comes.
        Economy.PassTime(Economy.Period);
        Economy.Frames(2, 1f);
        Assert.Equal(3L, Economy.Tickets.quantity);
    }

    /// <summary>Issue 12 item 1: regeneration went on only for one ticket.</summary>
    [Fact]
    public void RegenerationGoesOnTicketAfterTicket()
    {
        string folder = Path.Combine(Path.GetTempPath(), "economy-tests-" + System.Guid.NewGuid().ToString("N"));
        Economy.SaveTickets(folder, 0, UnixTime.GetUnixTime());
        Economy.Start(folder);

        for (long expected = 1; expected <= 3; expected++)
        {
            Economy.PassTime(Economy.Period);
            Economy.Frames(2, 1f);
            Assert.Equal(expected, Economy.Tickets.quantity);
        }
    }

    [Fact]
    public void StoreListsTheSkusAndAnUnpaidPurchaseFailsWithoutChangingBalances()
    {
        Economy.Start();
        new GameObject("Buttons").AddComponent<PurchaseGems>().Buy();
        Economy.Frames(1);

        Assert.Equal("popup 2 : ", Economy.Log.Last());
        GameObject store = GlobalState.Get<IPopupService>().CurrentPopup.GameObject;
        Transform content = store.transform.Find("Content");
        Assert.Equal(2, content.childCount);
        Assert.Equal("20 Gems", content.GetChild(0).Find("Amount").GetComponent<Text>().text);
        Assert.Equal("$1.99", content.GetChild(0).Find("Price").GetComponent<Text>().text);
        Transform featured = store.transform.Find("Featured");
        Assert.Equal("60 Gems", featured.GetChild(0).Find("Amount").GetComponent<Text>().text);

        featured.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Economy.Frames(2);

        Assert.Contains("clicked com.veltator.stories.gems_60", Economy.Log);
        Assert.Contains("failed PurchasingUnavailable", Economy.Log);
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
        new GameObject("Tickets").AddComponent<PurchaseTickets>().Buy();
        Economy.Frames(1);
        Assert.Equal("popup 101 : ", Economy.Log.Last());
        Assert.Equal(1, GlobalState.Get<IPopupService>().CurrentPopup.GameObject.transform.Find("Featured").childCount);
        Economy.ClosePopup();
        PurchaseSubscriptions subscriptions = new GameObject("Subscriptions").AddComponent<PurchaseSubscriptions>();
        subscriptions.Buy();
        Economy.Frames(1);
        Assert.Equal("popup 102 : ", Economy.Log.Last());
        Economy.ClosePopup();
        SCUser.Get().subscribed = true;
        subscriptions.Buy();
        Economy.Frames(1);
        Assert.Equal("popup 114 ", Economy.Log.Last());
    }

    [Fact]
    public void RewardsOfATestsOwnFakePurchaseGoToTheirBalancesWithPopupsAndSounds()
    {
        Economy.Start();
        Debug.isDebugBuild = true;
        UnityCore.Model.UnityCoreConfig.Get().stores.fakePurchasesOnDebugBuild = true;
        IStoreService store = GlobalState.Get<IStoreService>();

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
        button.ShowInbox();
        Economy.Frames(2);
        Assert.Equal("popup 112 INBOX", Economy.Log.Last());
        Economy.ClosePopup();

        Economy.AdminGift("Gems", 4);
        Economy.AdminGift("Tickets", 2);
        button.ShowInbox();
        Economy.Frames(2);
        Assert.Equal("popup 111 INBOX", Economy.Log.Last());
        GameObject inbox = GlobalState.Get<IPopupService>().CurrentPopup.GameObject;
        Assert.Equal(2, inbox.transform.Find("Messages").childCount);
        Assert.Equal("2 / 10", inbox.transform.Find("Count").GetComponent<Text>().text);

        inbox.GetComponent<InboxViewer>().AcceptAll();
        Economy.Frames(2);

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
        tools.GetComponent<SetGems>().SetGemsTo("many");
        tools.AddComponent<SetTickets>().SetTicketsTo("7");
        Assert.Equal(42L, Economy.Gems.quantity);
        Assert.Equal(7L, Economy.Tickets.quantity);

        SubscriptionToggler subscription = tools.AddComponent<SubscriptionToggler>();
        Toggle subscribedToggle = Economy.Child<Toggle>(tools, "Subscribed");
        Economy.Serialize(subscription, "toggle", subscribedToggle);
        FakeBuyToggler fakeBuy = tools.AddComponent<FakeBuyToggler>();
        Toggle fakeBuyToggle = Economy.Child<Toggle>(tools, "FakeBuy");
        fakeBuyToggle.isOn = true;
        Economy.Serialize(fakeBuy, "toggle", fakeBuyToggle);
        Economy.Frames(1);
        Assert.False(subscribedToggle.isOn);
        Assert.False(fakeBuyToggle.isOn);

        subscription.SetNewValue(true);
        Assert.True(SCUser.Get().subscribed);
        fakeBuy.SetNewValue(true);
        GlobalState.Get<IStoreService>().BuySKU("com.veltator.stories.gems_20");
        Economy.Frames(1);
        Assert.Equal(42L, Economy.Gems.quantity);
        Assert.Contains("failed PurchasingUnavailable", Economy.Log);
    }
}
