using UnityEngine;
using UnityEngine.UI;
using UnityCore;
using UnityCore.Service.Asset;
using UnityCore.Service.Blockade;
using StoryCore.Model;

namespace StoryCore.Component.UI.Layout {

    /// <summary>
    /// Story entry that shows cover or banner art, the title, a tag banner and reading progress.
    /// </summary>
    public class EntryInitializer : StoryInitializer {

        [SerializeField]
        bool isRow;
        [SerializeField]
        private Image cover;
        [SerializeField]
        private Text title;
        [SerializeField]
        GameObject banner;
        [SerializeField]
        private Image progressBar;
        [SerializeField]
        private Image progressBarBack;
        [SerializeField]
        bool displayProgress;

        /// <summary>
        /// Initilaize this story entry from its corresponding story.
        /// 
        /// This disables the entry until it is loaded with a cover, in order to
        /// avoid story entries flickering while loading.
        /// </summary>
        /// <param name="item">Story to copy data from.</param>
        public override void Initialize(object item) {
            base.Initialize(item);
            // The entry stays hidden until its sprite arrives; InitAfterCover turns it back on.
            gameObject.SetActive(false);
            // Rows use the cover image and other layouts use the banner image.
            string image = isRow ? story.cover : story.banner;
            // The callback releases the Loading blockade on both success and failure, so each
            // Block is paired with exactly one Unblock.
            Block(BlockadeType.Loading);
            GlobalState.Get<IAssetService>().LoadAssetAsync<Sprite>(image, (Sprite cover) => {
                // this.cover is checked because the entry may have been destroyed before the load
                // finished.
                if (cover != null && this.cover != null) {
                    this.cover.sprite = cover;
                    InitAfterCover();
                } else {
                    // When the art is missing the entry removes itself, so the section's recount
                    // after loading can drop a section that ends up too small. An entry already
                    // destroyed throws on gameObject, and the blockade is still released below.
                    try {
                        Destroy(this.gameObject);
                    } catch (System.Exception) { }
                }
                Unblock(BlockadeType.Loading);
            });
        }

        /// <summary>
        /// Remainder of initializing logic. This is fired after a cover is loaded to prevent rendering
        /// the full entry without the cover on it.
        /// </summary>
        private void InitAfterCover() {
            title.text = story.title.ToUpper();
            // Rows flag stories tagged "new"; other layouts flag stories tagged "top-pick".
            string bannerLabel = isRow ? "new" : "top-pick";
            banner.SetActive(story.tags.Contains(bannerLabel));

            float progress = story.GetProgress();
            // The bar appears only when progress display is enabled and progress is above zero.
            // Zero progress hides both the bar and its optional background.
            if(displayProgress && progress > 0f){
                progressBar.fillAmount = progress;
            }
            else{
                progressBar.gameObject.SetActive(false);
                if(progressBarBack != null) progressBarBack.gameObject.SetActive(false);
            }

            gameObject.SetActive(true);

        }

    }

}
