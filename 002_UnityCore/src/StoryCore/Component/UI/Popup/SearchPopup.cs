/*
 * Builds the search popup's grid after base setup: one icon button is created under the grid for
 * every HubCategories value, and each is initialized with that boxed enum value.
 */
using StoryCore.Enums;
using StoryCore.Component.UI.Layout;
using UnityCore.Service.Popup.Popups;
using UnityEngine;

namespace StoryCore.Component.UI.Popup
{
    public class SearchPopup : BasicPopup
    {
        [SerializeField]
        Transform categoryGrid;
        [SerializeField]
        GameObject iconButton;
        
        public override void Setup(UnityCore.Service.Popup.Config.PopupConfig genericConfig)
        {
            base.Setup(genericConfig);
            foreach (var category in System.Enum.GetValues(typeof(HubCategories)))
            {
                var obj = Instantiate(iconButton, categoryGrid, false);
                obj.GetComponent<CategoryButtonInitializer>().Initialize(category);
            }
        }
    }
}
