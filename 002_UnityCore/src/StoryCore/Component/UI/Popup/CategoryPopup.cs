/*
 * Fills a category popup. The banner shows the configured category's description, or the enum name
 * when that description is empty. One row per story listed for the category is created under the
 * grid and given its story through the row's EntryInitializer.
 */
using StoryCore.Enums;
using StoryCore.Model;
using StoryCore.Service.Popup.Config;
using UnityCore.Service.Popup.Popups;
using StoryCore.Component.UI.Layout;
using UnityCore.Utilities.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.UI.Popup
{
    public class CategoryPopup : AbstractPopup<CategoryPopupConfig>
    {
        [SerializeField]
        GameObject rowEntry;
        [SerializeField]
        Transform categoryGrid;
        [SerializeField]
        Text bannerText;

        public override void Setup(UnityCore.Service.Popup.Config.PopupConfig genericConfig)
        {
            base.Setup(genericConfig);
            string category = Config.Category.GetDescription();
            bannerText.text = string.IsNullOrEmpty(category) ? Config.Category.ToString() : category;
            foreach (Story story in StoryList.Get()[Config.Category])
            {
                // Passing false keeps the prefab's local layout values rather than its world
                // position when it is parented to the grid.
                var obj = Instantiate(rowEntry, categoryGrid, false);
                obj.GetComponentInChildren<EntryInitializer>().Initialize(story);
            }
        }
    }
}
