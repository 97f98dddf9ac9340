/*
 * Scene component that parents popup objects, exposes the popup factory, and drives a dimming
 * overlay that registers itself as an input blockade while it is visible. ShowOverlay cancels any
 * running fade, registers the blockade, restores the overlay colour and activates the overlay.
 * HideOverlay starts a fade; when the fade ends, it removes the blockade and deactivates the
 * overlay. fadeCoroutine tracks that single fade so a later ShowOverlay can stop it.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityCore.Service.Blockade;

namespace UnityCore.Service.Popup
{
	public sealed class PopupContainer : UnityCoreBehaviour, IBlockade
	{
		[SerializeField]
		private PopupFactory popupFactory = default(PopupFactory);

		[SerializeField]
		private GameObject popupOverlay = default(GameObject);

		[SerializeField]
		private Color overlayColor = default(Color);

		[SerializeField]
		private float fadeTime = default(float);

		private Coroutine fadeCoroutine;

		public BlockadeType BlockadeType { get { return BlockadeType.Input; } }

		/// <summary>
		/// Uses activeInHierarchy, so this is false while a parent is inactive, even if the overlay
		/// object itself is active.
		/// </summary>
		public bool IsActive { get { return popupOverlay.gameObject.activeInHierarchy; } }

		public PopupFactory Factory { get { return popupFactory; } }

		public void ShowOverlay()
		{
			if (fadeCoroutine != null)
			{
				StopCoroutine(fadeCoroutine);
				fadeCoroutine = null;
			}

			GlobalState.Get<IBlockadeService>().Add(this);
			// Restores full colour, because an interrupted fade leaves alpha lowered. An overlay
			// without an Image has no colour to restore.
			Image overlayImage = popupOverlay.GetComponent<Image>();
			if (overlayImage != null)
			{
				overlayImage.color = overlayColor;
			}
			popupOverlay.gameObject.SetActive(true);
		}

		public void HideOverlay()
		{
			// A fade already running is replaced, so ShowOverlay has only one fade to stop.
			if (fadeCoroutine != null)
			{
				StopCoroutine(fadeCoroutine);
			}
			fadeCoroutine = StartCoroutine(FadeOverlayCoroutine());
		}

		private System.Collections.IEnumerator FadeOverlayCoroutine()
		{
			float time = 0;
			Image overlayImage = popupOverlay.GetComponent<Image>();
			if (overlayImage != null)
			{
				while (time < fadeTime)
				{
					time += Time.deltaTime;
					Color color = overlayImage.color;
					// Each frame, alpha moves from its current value toward 0 with a growing t.
					// For example, with alpha 0.8, fadeTime 1 and frames of 0.5: the first frame
					// gives t=0.5 and alpha 0.4, and the second gives t=1 and alpha 0. With
					// fadeTime 0 the loop is skipped, so there is no division.
					color.a = Mathf.Lerp(color.a, 0, time / fadeTime);
					overlayImage.color = color;

					yield return null;
				}
			}

			// With no Image, the blockade is removed and the overlay hidden without any fade.
			GlobalState.Get<IBlockadeService>().Remove(this);
			popupOverlay.gameObject.SetActive(false);
			fadeCoroutine = null;
		}
	}
}
