/*
 * Sets up one category button. The item's string form must name a HubCategories member:
 * lowercased, it is the sprite asset key, the enum's description becomes the label, and a click
 * asks LaunchCategory to open that category.
 */
using UnityEngine;
using UnityEngine.UI;
using StoryCore.Enums;
using UnityCore;
using UnityCore.Service.Asset;
using UnityCore.Utilities.Extensions;
using StoryCore.Component.UI.Popup;

namespace StoryCore.Component.UI.Layout {

    public class CategoryButtonInitializer : AbstractInitializer {

        [SerializeField]
        private Text label;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Button button;
        [SerializeField]
        private LaunchCategory launchResults;

        public override void Initialize(object item) {
            var cat = item.ToString();
            // Enum.Parse here is case-sensitive and throws for a string that names no member.
            HubCategories category = (HubCategories)System.Enum.Parse(typeof(HubCategories), cat);
            icon.sprite = GlobalState.Get<IAssetService>().LoadAsset<Sprite>(cat.ToLower());
            label.text = category.GetDescription();
            button.onClick.AddListener(() => launchResults.Launch(category));
        }

    }

}
