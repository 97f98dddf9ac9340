/*
 * Drives the game's hold-to-click button, its in-app purchase provider and its Android notifier,
 * then checks what each reports back. Each test starts from TestGame.Fresh, so engine objects and
 * listeners from an earlier test cannot leak in. The store test also starts the game with a set of
 * services. The notifier test clears the static call log itself before it checks that log.
 */
using System.Collections.Generic;
using System.Linq;
using storekit.api;
using storekit.providers.unity;
using UnityCore;
using UnityCore.Model;
using UnityCore.Notifier;
using UnityCore.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's own UI, store, sign-in, ads and notification code against the engine UI and the outside
/// libraries' stand-ins (which answer unpaid, cancelled, no video).
/// </summary>
[Collection("Engine")]
public class UiAndPluginTests
{
    public UiAndPluginTests() { TestGame.Fresh(); }

    [Fact]
    public void HeldButtonClicksOnlyWhenPressedForItsSeconds()
    {
        EventSystem events = new GameObject("EventSystem").AddComponent<EventSystem>();
        HeldButton button = new GameObject("Hold").AddComponent<HeldButton>();
        // Sets the private serialized hold time to 1 second, so a 0.5 s press is too short and two
        // 0.6 s ticks (1.2 s) are enough.
        TestGame.Serialize(button, "requiredSeconds", 1f);
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);
        PointerEventData pointer = new PointerEventData(events);

        // Let go too early: the release click is dropped.
        button.OnPointerDown(pointer);
        Engine.Tick(0.5f);
        button.OnPointerUp(pointer);
        button.OnPointerClick(pointer);
        // Ticking past the full second after the release still adds no click, so letting go stops
        // the hold timer rather than only dropping the release click.
        Engine.Tick(1f);
        Assert.Equal(0, clicks);
        // Pressing selects the button in the event system even though no click follows.
        Assert.Same(button.gameObject, events.currentSelectedGameObject);

        // Held long enough: the timer clicks once, and the release adds nothing.
        button.OnPointerDown(pointer);
        Engine.Tick(0.6f);
        // Only after this second tick does the hold reach 1.2 s, and the click arrives without any
        // release.
        Engine.Tick(0.6f);
        Assert.Equal(1, clicks);
        button.OnPointerUp(pointer);
        button.OnPointerClick(pointer);
        Assert.Equal(1, clicks);

        // Not interactable: even a held press does nothing.
        button.interactable = false;
        button.OnPointerDown(pointer);
        Engine.Tick(0.6f);
        Engine.Tick(0.6f);
        Assert.Equal(1, clicks);
    }

    /// <summary>
    /// Records every callback as a short string in arrival order, so a test can compare the whole
    /// sequence at once; failure entries include the reason.
    /// </summary>
    private class StoreListener : IStorekitListener
    {
        public readonly List<string> heard = new List<string>();
        public void OnPurchaseSuccess(StorekitProduct product) { heard.Add("success " + product.ProductId); }
        public void OnPurchaseFail(StorekitProduct product, StorekitPurchaseFailure failureReason, string error) { heard.Add("fail " + product.ProductId + " " + failureReason); }
        public void OnPurchasesRestoreSuccess() { heard.Add("restored"); }
        public void OnPurchasesRestoreFail(string error) { heard.Add("restore failed"); }
        public void OnInitializeSuccess() { heard.Add("initialized"); }
        public void OnInitializeFail(string error) { heard.Add("initialize failed"); }
        public void OnPurchaseInitiatedFromStore(StorekitProduct product) { heard.Add("initiated " + product.ProductId); }
    }

    [Fact]
    public void UnityIAPProviderListsTheProductsButNoPurchaseEverSucceeds()
    {
        // The provider's analytics needs the GS client, so the game starts against the game server.
        TestGame.StartGame(TestGame.Services(TestGame.Events, TestGame.Blockades, TestGame.Config, TestGame.Connection, TestGame.User),
            ScriptableObject.CreateInstance<UnityCoreConfig>());

        // Registers two products, a consumable then a subscription, with the provider's own
        // converter mapping storekit product types to Unity's; GetAllProducts later lists them in
        // this order.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("gems_10", UnityIAPStorekitProvider.StorekitProductTypeEnumToUnity(StorekitProductType.Consumable));
        builder.AddProduct("vip", UnityIAPStorekitProvider.StorekitProductTypeEnumToUnity(StorekitProductType.Subscription));
        UnityIAPStorekitProvider provider = new UnityIAPStorekitProvider(builder);
        StoreListener listener = new StoreListener();
        provider.AddListener(listener);

        provider.Initialize();
        Assert.Equal(new[] { "initialized" }, listener.heard);
        Assert.Equal(new[] { "gems_10", "vip" }, provider.GetAllProducts().Select(p => p.ProductId));
        Assert.Empty(provider.GetProcessedProducts());

        // A registered product fails as PurchasingUnavailable and an unregistered ID as
        // ProductUnavailable, each reported through the listener rather than thrown.
        provider.PurchaseProduct("gems_10", 1);
        provider.PurchaseProduct("unknown", 1);
        // Even a purchase that the test itself delivers is refused, since no receipt validates.
        PurchaseProcessingResult result = UnityPurchasing.DeliverPurchaseForTest("vip", "{\"Store\":\"GooglePlay\",\"TransactionID\":\"t1\"}");

        // Unity is told the delivery is Complete, yet the listener hears SignatureInvalid and
        // nothing is added to the processed list.
        Assert.Equal(PurchaseProcessingResult.Complete, result);
        Assert.Equal(new[]
        {
            "initialized",
            "fail gems_10 PurchasingUnavailable",
            "fail unknown ProductUnavailable",
            "fail vip SignatureInvalid"
        }, listener.heard);
        Assert.Empty(provider.GetProcessedProducts());
    }

    [Fact]
    public void AndroidNotifierSchedulesAndCancelsThroughTheJavaPlugin()
    {
        // The call log is static, so it is cleared first; otherwise calls made in earlier tests
        // would be counted.
        AndroidJavaObject.calls.Clear();
        LocalAndroidNotifier notifier = new LocalAndroidNotifier();
        LocalNotificationData data = new LocalNotificationData
        {
            android = new LocalNotificationData.AndroidNotificationMessage { title = "Velta Tor", message = "A new chapter is out" }
        };

        notifier.SendNotification(7, 90, data);
        notifier.CancelAllNotifications(3, 5);

        // Constructor records are dropped, so only plugin method calls remain to be matched by
        // name and order.
        AndroidJavaObject.Record[] calls = AndroidJavaObject.calls.Where(c => c.methodName != "<init>").ToArray();
        Assert.All(calls, c => Assert.Equal("net.agasper.unitynotification.UnityNotificationManager", c.className));
        Assert.Equal(new[] { "SetNotification", "CancelNotification", "CancelNotification", "CancelNotification" }, calls.Select(c => c.methodName));
        object[] set = calls[0].args;
        // The delay of 90 is passed on as 90000L, multiplied by 1000 and widened to long; the
        // message text is passed twice.
        Assert.Equal(new object[] { 7, 90000L, "Velta Tor", "A new chapter is out", "A new chapter is out", 1, 0, 1, "",
            "notification_small_icon", 10395294, 0, "com.unity3d.player.UnityPlayerActivity" }, set);
        // CancelAllNotifications(3, 5) cancels each ID from 3 to 5 inclusive, with one
        // CancelNotification call per ID.
        Assert.Equal(new object[] { 3, 4, 5 }, calls.Skip(1).Select(c => c.args[0]));
    }
}
