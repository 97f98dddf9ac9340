/*
 * Fills a popup with one entry per SKU of a configured store and closes it when a purchase
 * succeeds or fails. Setup picks the store by storeIndex from the global config and instantiates
 * storeEntryPrefab under scrollingContent for each SKU. It then subscribes Close to both purchase
 * events, and Close removes those subscriptions.
 */
using static UnityCore.Model.UnityCoreConfig.StoreConfig;
using UnityCore.Service.Event;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Store;
using UnityEngine;

namespace UnityCore.Service.Popup.Popups {
public class StorePopup : BasicPopup {
    [SerializeField]
    private UnityEngine.Transform scrollingContent;
    [SerializeField]
    private GameObject storeEntryPrefab;
    [SerializeField]
    private int storeIndex;

    public override void Setup(PopupConfig genericConfig) {
        base.Setup(genericConfig);

        // storeIndex must be a valid index into the configured store entries, or this indexing
        // throws.
        var storeEntry = GlobalState.Get<IConfigService>().Config.stores.entries[storeIndex];

        foreach(var item in storeEntry.skus) {
            CreateEntry(storeEntry, item);
        }
        
        GlobalState.Get<IEventService>().AddEventHandler<PurchaseSuccessEvent>(Close);
        GlobalState.Get<IEventService>().AddEventHandler<PurchaseFailureEvent>(Close);
    }

    public override void Close() {
        base.Close();

        GlobalState.Get<IEventService>().RemoveEventHandler<PurchaseSuccessEvent>(Close);
        GlobalState.Get<IEventService>().RemoveEventHandler<PurchaseFailureEvent>(Close);
    }

    protected virtual StoreItemEntry CreateEntry(
            StoreEntry storeEntry,
            StoreItem storeItem) {

        var entry = InstantiateEntryPrefab(storeItem).GetComponent<StoreItemEntry>();
        entry.Initialize(storeEntry, storeItem);
        return entry;
    }

    /// <summary>
    /// Subclasses can override this to choose the prefab or parent per item; the prefab needs a
    /// StoreItemEntry component for CreateEntry to initialize.
    /// </summary>
    protected virtual GameObject InstantiateEntryPrefab(StoreItem storeItem) {
        return Instantiate(storeEntryPrefab, scrollingContent);
    }
}
}
