/*
 * Lets the player pick an avatar for an Ink variable. Setup reads the option list from the meta
 * tags of the variable named variableName plus "_DATA" and creates one SelectableAvatar per option
 * under the scroll content. Each avatar's load callback lowers loadingCount. Display waits for the
 * count to reach zero, then selects the first avatar and shows the confirm button. On close, the
 * chosen sprite's name is written to the Ink variable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ink.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityCore;
using UnityCore.Service.Asset;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using StoryCore.Component.Ink;
using StoryCore.Service.Analytics.Events;
using StoryCore.Service.Popup.Config;
using StoryCore.State;
using StoryCore.Utilities;



namespace StoryCore.Component.UI.Popup {
    /// <summary>
    /// Popup window to display the avatar selector input.
    /// </summary>
    public class PlayerInputAvatarPopup : PlayerInputPopup {

        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private GameObject avatarPrefab;
        [SerializeField]
        private Button confirmButton;

        private Color baseColor;
        private Image selectedAvatar;
        private List<SelectableAvatar> selectableAvatars = new List<SelectableAvatar>();
        /// <summary>
        /// Starts at the number of options and drops by one in each avatar's callback; the confirm
        /// button stays hidden until it reaches zero.
        /// </summary>
        private int loadingCount;

        public void OnSelect(SelectableAvatar selected) {
            selectedAvatar = selected.Avatar;
            // Every other avatar is reset, so only one appears selected.
            selectableAvatars.Where(avatar => avatar != selected).ToList().ForEach(avatar => { avatar.Reset(); });
        }


        public override void Setup(PopupConfig config) {
            base.Setup(config);
			var taggedAssetData = variableName + "_DATA";
			Dictionary<int, List<string>> assetKeyToAssetLists = StoryCore.Utilities.Ink.ParseMetaTags(typeof(InkActorMetaTagTypes), taggedAssetData, inkStory);
			List<string> assetNames = assetKeyToAssetLists[InkActorMetaTagTypes.AVATAR_OPTIONS];
			loadingCount = assetNames.Count;
			assetNames.ForEach((string asset) => {
				GameObject avatarGameObject = Instantiate(avatarPrefab, scrollRect.content, false);
                SelectableAvatar avatarScript = avatarGameObject.GetComponent<SelectableAvatar>();
                avatarScript.Initialize(this, asset, () => { loadingCount--; });
                selectableAvatars.Add(avatarScript);
			});
        }

        public override void Display() {
            base.Display();
            StartCoroutine(WaitForAvatarLoads());
        }

        protected override void SetInkVariable() {
            // The sprite name is stored, not an index. chapterData then receives the updated
            // variables state before base records the input.
            inkStory.variablesState[variableName] = selectedAvatar.sprite.name;
            chapterData.variables = inkStory.state.variablesState.jsonToken;
            base.SetInkVariable();
        }

        protected override void SendAnalyticsEvent(string data) {
            ChapterUpdateEvent.Dispatch(null, false, data);
        }

        private IEnumerator WaitForAvatarLoads() {
            while (loadingCount > 0) {
                yield return null;
            }
            selectableAvatars.First<SelectableAvatar>().Select();
            confirmButton.gameObject.SetActive(true);
        }
    }
}
