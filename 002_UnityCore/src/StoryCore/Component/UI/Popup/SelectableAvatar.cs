/*
 * Shows one avatar option in a PlayerInputAvatarPopup: Initialize hides the icon, loads the sprite
 * asynchronously and reveals it when loaded. Select highlights the icon and reports itself to the
 * parent popup, and Reset restores the color held before highlighting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCore;
using UnityCore.Service.Asset;
using System;

namespace StoryCore.Component.UI.Popup
{
	// ------------------------------------------------------------------------
	/// Component of a selectable avatar in the player input avatar popup
	// ------------------------------------------------------------------------
	public class SelectableAvatar : UnityCoreBehaviour
	{
		[SerializeField]
		private Color highlightedColor;

		[SerializeField]
		private Image iconContainer;

		[SerializeField]
		private Image avatar;

		public Image Avatar { get { return this.avatar; } }

		private Color baseColor;

		private PlayerInputAvatarPopup parent;

		public void Initialize(PlayerInputAvatarPopup parent, string assetName, Action callback)
		{
			this.parent = parent;
			this.iconContainer.gameObject.SetActive(false);

			IAssetService assetService = GlobalState.Get<IAssetService>();
			assetService.LoadAssetAsync<Sprite>(assetName, delegate (Sprite sprite) {
				this.avatar.sprite = sprite;
				this.iconContainer.gameObject.SetActive(true);
				// The caller's callback runs only once the sprite has arrived and the icon is
				// visible.
				callback.Invoke();
			});

			// Read synchronously, before the load finishes, so it holds the container's color at
			// initialization for Reset to restore.
			this.baseColor = this.iconContainer.color;
		}

		public void Select()
		{
			this.iconContainer.color = this.highlightedColor;
			// Relies on Initialize having run first, since parent is set only there.
			this.parent.OnSelect(this);
		}

		public void Reset()
		{
			this.iconContainer.color = this.baseColor;
		}
	}
}
