/*
 * Builds a category row. Colors and banner text come from the element, the base class adds the
 * story entries, and a link to the row's first category is added last.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCore.Utilities.Extensions;
using StoryCore.Enums;
using StoryCore.Component.UI.Popup;
using static StoryCore.Model.Layout;

namespace StoryCore.Component.UI.Layout {

    public class RowInitializer : LayoutElementInitializer {

        [SerializeField]
        private GameObject categoryLinkPrefab;
        [SerializeField]
        private Image contentBackgroundImage;
        [SerializeField]
        private Image bannerImage;
        [SerializeField]
        private Text bannerText;

        public override void Initialize(object source) {
            Element row = source as Element;
            // An empty name falls back to the first category's description; both this line and the
            // link require at least one category.
            string label = string.IsNullOrEmpty(row.name) ? row.categories[0].GetDescription() : row.name;
            contentBackgroundImage.color = row.contentBackgroundColor;
            bannerImage.color = row.bannerBackgroundColor;
            bannerText.text = label.ToUpper();
            base.Initialize(source);
            CreateCategoryLink(row.categories[0]);
        }

        private void CreateCategoryLink(HubCategories category) {
            // Created after the entries, so the link is placed after them under this transform.
            GameObject categoryLink = GameObject.Instantiate(categoryLinkPrefab, transform, false);
            Button button = categoryLink.GetComponentInChildren<Button>();
            LaunchCategory launchResults = categoryLink.GetComponentInChildren<LaunchCategory>();
            button.onClick.AddListener(() => launchResults.Launch(category));
        }

    }

}
