/*
 * Store entry whose buy button reports the entry's SKU to a click dispatcher once AddClickListener
 * hooks it up.
 */
using UnityCore.Service.Analytics;
using UnityCore.Service.Store;

namespace StoryCore.Service.Store
{
    public class SCStoreItemEntry : StoreItemEntry
    {
        public SCStoreItemEntry()
        {

        }

        public void AddClickListener(StoreClickEventDispatcher dispatcher)
        {
            buyButton.onClick.AddListener(() =>
            {
                dispatcher.Dispatch(sku);
            });
        }
    }
}
