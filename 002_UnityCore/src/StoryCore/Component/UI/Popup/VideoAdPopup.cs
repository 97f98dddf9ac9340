/*
 * Base for popups that play a video ad: Setup starts the ad through the subclass's DisplayVideoAd
 * and, after the configured timeout, reveals a skip button that confirms the popup.
 */
using UnityEngine;
using UnityCore;
using UnityCore.Service.Popup.Popups;
using UnityCore.Service.Popup.Config;
using UnityCore.Utilities;
using StoryCore.Model;

namespace StoryCore.Component.UI.Popup
{
	public abstract class VideoAdPopup : AbstractPopup<BlockingPopupConfig>
	{
		[SerializeField]
		private GameObject skipButton;

		public override void Setup(PopupConfig config)
		{
			base.Setup(config);
			SCGameConfig.VideoAdsConfig adSettings = SCGameConfig.Get().videoAds;
			// The skip button stays hidden until timeoutDuration from the video ads config has
			// passed.
			Frame.AfterDelay(adSettings.timeoutDuration, delegate
			{
				this.skipButton.SetActive(true);
			});
			this.DisplayVideoAd();
		}

		public void Skip()
		{
			this.Affirmative();
		}

		protected abstract void DisplayVideoAd();
	}
}
