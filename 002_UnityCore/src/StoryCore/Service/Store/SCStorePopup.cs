/*
 * Store popup that puts items tagged "Best Deal" into a separate featured container using the
 * featured prefab, and connects every created entry's buy button to the click dispatcher.
 */
using UnityCore.Service.Analytics;
using UnityCore.Service.Popup.Popups;
using UnityCore.Service.Store;
using UnityEngine;

namespace StoryCore.Service.Store
{
    public class SCStorePopup : StorePopup
    {
        [SerializeField]
        GameObject featuredEntryPrefab;
        [SerializeField]
        UnityEngine.Transform featuredContainer;
        [SerializeField]
        StoreClickEventDispatcher itemClickDispatcher;

        protected override GameObject InstantiateEntryPrefab(UnityCore.Model.UnityCoreConfig.StoreConfig.StoreItem storeItem)
        {
            var isFeatured = storeItem.tags.Contains("Best Deal");
            return isFeatured ? Instantiate(featuredEntryPrefab, featuredContainer, false) : base.InstantiateEntryPrefab(storeItem);
        }

        protected override StoreItemEntry CreateEntry(UnityCore.Model.UnityCoreConfig.StoreConfig.StoreEntry storeEntry, UnityCore.Model.UnityCoreConfig.StoreConfig.StoreItem storeItem)
        {
            // The as-cast requires every entry prefab, featured or not, to carry an
            // SCStoreItemEntry; otherwise the next line receives null.
            var storyCoreEntry = base.CreateEntry(storeEntry, storeItem) as SCStoreItemEntry;
            storyCoreEntry.AddClickListener(itemClickDispatcher);
            return storyCoreEntry;
        }
    }
}
