/*
 * Fills one store list entry from a config entry and one of its items. It sets the quantity label
 * and the cost text, wires the buy button to the store service, and loads the item's sprite
 * asynchronously.
 */
using static UnityCore.Model.UnityCoreConfig.StoreConfig;
using UnityCore.Service.Asset;
using UnityEngine;
using UnityEngine.UI;

namespace UnityCore.Service.Store
{
    public class StoreItemEntry : UnityCoreBehaviour
    {
        [SerializeField] protected Button buyButton;
        [SerializeField] private Text buyButtonText;
        [SerializeField] private Text coinText;
        [SerializeField] private Image image;
        [SerializeField] private string defaultAssetName;

        protected string sku;

        public void Initialize(StoreEntry storeEntry, StoreItem storeItem)
        {
            // Prefix, quantity and postfix are joined with no spaces; for example, prefix "x",
            // quantity 500 and an empty postfix give "x500".
            coinText.text = string.Format("{0}{1}{2}",
                storeEntry.entryPrefix,
                storeItem.quantity.ToString(),
                storeEntry.entryPostfix);
            buyButtonText.text = storeItem.costText;
            sku = storeItem.sku;

            // The lambda reads the sku field when the button is clicked, not when Initialize runs.
            buyButton.onClick.AddListener(() => { GlobalState.Get<IStoreService>().BuySKU(sku); });

            // The item's own asset name wins over the serialized default; if both are empty,
            // nothing is loaded and the image keeps its current sprite.
            string assetName = !string.IsNullOrEmpty(storeItem.assetName) ? storeItem.assetName : defaultAssetName;
            if (!string.IsNullOrEmpty(assetName))
            {
                GlobalState.Get<IAssetService>().LoadAssetAsync<Sprite>(assetName, sprite =>
                {
                    image.sprite = sprite;
                });
            }
        }
    }
}
