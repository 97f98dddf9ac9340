/*
 * Queues popup configs and shows at most one at a time, driving the container's overlay and an
 * input blockade around them. Enqueue inserts a config, re-sorts the queue by priority, and shows
 * the head if nothing is current. When the current popup closes or hides, currentPopup is cleared
 * and the next head is shown. A config stays in the queue while it is shown and is removed only
 * when it closes. Initialize must run before any enqueue, because it subscribes the handlers and
 * finds the PopupContainer. Starting a scene load destroys all popups and empties the queue.
 */
using System.Collections.Generic;

using UnityCore.Service.Blockade;
using UnityCore.Service.Connection;
using UnityCore.Service.Event;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Popup.Events;
using UnityCore.Service.Popup.Popups;
using UnityCore.Service.Scene;
using UnityCore.Utilities.Extensions;

using UnityEngine;

namespace UnityCore.Service.Popup
{
	public class PopupManager : IPopupService, IBlockade, ISharedService
	{
		/// <summary>
		/// Head at index 0 is the config shown next or being shown.
		/// </summary>
		private readonly List<PopupConfig> queue = new List<PopupConfig>();
		/// <summary>
		/// Created popups by config; a hidden popup stays here so it can be redisplayed later.
		/// </summary>
		private readonly Dictionary<PopupConfig, IPopup> popups = new Dictionary<PopupConfig, IPopup>();

		private PopupConfig currentPopup;
		private PopupContainer popupContainer;

		public BlockadeType BlockadeType { get { return BlockadeType.Input; } }

		/// <summary>
		/// Null both when nothing is current and while the current config still waits for a ping or
		/// creation.
		/// </summary>
		public IPopup CurrentPopup { get { return currentPopup == null || !popups.ContainsKey(currentPopup) ? null : popups[currentPopup]; } }

		/// <summary>
		/// True between EnableOverlay and DisableOverlay; toasts never set it.
		/// </summary>
		public bool Showing { get; private set; }

		public void Enqueue(PopupConfig config)
		{
			// A config already queued is not added again and raises no second enqueued event, but
			// the queue is still re-sorted and a show is still tried.
			AddToFrontOfQueue(config);
			SortQueue();
			ShowNextIfNoneVisible(null);
		}

		/// <summary>
		/// No sorting happens here, so the config goes ahead of higher-priority ones. A null config
		/// just hides the current popup. When nothing is current, the next head is shown at once.
		/// </summary>
		public void EnqueueInFront(PopupConfig config)
		{
			if (config != null)
			{
				AddToFrontOfQueue(config);
			}

			HideCurrentPopupIfAny();
		}

		public void Initialize()
		{
			IEventService eventService = GlobalState.Get<IEventService>();
			eventService.Persistent.AddEventHandler<PopupClosedEvent>(OnPopupClosed);
			// The same method serves as the blockade-end handler and the direct call; a null
			// argument means a direct call.
			eventService.Persistent.AddEventHandler<StopBlockadeEvent>(ShowNextIfNoneVisible);

			popupContainer = Object.FindObjectOfType<PopupContainer>();
			GlobalState.Get<ISceneService>().OnStartLoading += OnSceneChange;
		}

		private void OnPopupClosed(PopupClosedEvent gameEvent)
		{
			IPopup popup = gameEvent.Popup;
			PopupConfig popupConfig = popup.PopupConfig;

			// Only a close of the current config advances the queue; any other close is logged and
			// ignored.
			if (currentPopup == popupConfig)
			{
				currentPopup = null;
				queue.Remove(popupConfig);
				popups.Remove(popupConfig);

				// The popup's NextPopup is put at the front. Because currentPopup is already null,
				// the hide step is skipped and the new head is shown at once.
				EnqueueInFront(popup.NextPopup);
			}
			else
			{
				Debug.LogWarningFormat("OnPopupClosed: Popup {0} is not the active popup", new object[] { gameEvent.Popup.GameObject });
			}
		}

		private void AddToFrontOfQueue(PopupConfig config)
		{
			if (!queue.Contains(config))
			{
				queue.Insert(0,config);
				GlobalState.Get<IEventService>().Dispatch(new PopupEnqueuedEvent(config));
			}
		}

		private void SortQueue()
		{
			queue.SortOn(element => element.Priority);
		}

		private void ShowNextIfNoneVisible(StopBlockadeEvent blockadeEvent)
		{
			// we stop showing popups if they are blocked OR already showing a popup
			if (blockadeEvent == null || blockadeEvent.Type == BlockadeType.Popups)
			{
				// If a popup is current, nothing happens, so at most one popup is shown at a time.
				if (currentPopup == null && queue.Count > 0)
				{
					currentPopup = queue[0];
					// Toasts do not turn on the overlay or the blockade.
					if (!popupContainer.Factory.GetDefinitionByType(currentPopup.Type).Toast)
					{
						EnableOverlay();
					}

					ValidateAndShow(currentPopup);
				}
				else if (queue.Count == 0)
				{
					DisableOverlay();
					GlobalState.Get<IEventService>().Dispatch(new PopupQueueClearedEvent());
				}
			}
		}

		private void ValidateAndShow(PopupConfig config)
		{
			IPopup validatedPopup;
			// Example: A is shown, then EnqueueInFront(B) gives the queue [B, A] and hides A.
			// After B closes, A is at the head again, and its existing popup is displayed again
			// rather than created a second time.
			if (popups.TryGetValue(config, out validatedPopup))
			{
				validatedPopup.Display();
			}
			else if (popupContainer.Factory.GetDefinitionByType(config.Type).RequiresConnectivity)
			{
				System.Action<bool> validateConnectivity = (connected) => {
					// wait to do this until the ping result comes back; a scene change may have
					// emptied the queue meanwhile
					if (queue.Count > 0 && config == queue[0])
					{
						if (!connected)
						{
							GlobalState.Get<IEventService>().Dispatch(new PopupSkippedEvent(queue[0]));
							// The head is replaced in place, so the original config leaves the
							// queue and the no-connection popup is the one that closes later.
							currentPopup = queue[0] = new NoConnectionPopupConfig();
						}
						CreateAndShow(currentPopup);
					}
					else if (config == currentPopup)
					{
						// Another config went ahead while the ping was pending: it is shown now,
						// and this one waits in the queue for its turn.
						currentPopup = null;
						ShowNextIfNoneVisible(null);
					}
				};

				GlobalState.Get<IConnectionService>().Ping(validateConnectivity);
			}
			else
			{
				CreateAndShow(config);
			}
		}

		private void CreateAndShow(PopupConfig config)
		{
			GameObject popup = popupContainer.Factory.CreateByType(config.Type);
			InitializeAndShowPopup(config, popup);
		}

		private void InitializeAndShowPopup(PopupConfig config, GameObject popup)
		{
			IPopup popupScript = popup.GetComponent<IPopup>();
			// Dictionary.Add throws on a duplicate key; the TryGetValue check in ValidateAndShow
			// keeps an existing config from reaching here.
			popups.Add(config, popupScript);

			// Passing false keeps the prefab's local layout relative to the container.
			popup.transform.SetParent(popupContainer.transform, false);
			popupScript.Setup(config);
			popupScript.Display();
		}

		private void HideCurrentPopupIfAny()
		{
			IPopup popup;
			// If the popup is already hiding, the else branch runs, but it does nothing because
			// currentPopup is still set; that popup's own hide callback advances the queue.
			if (currentPopup != null && popups.TryGetValue(currentPopup, out popup) && !popup.Hiding)
			{
				// Make sure we don't accidentally remove the next popup if the
				// current popup is replaced in the intermediate frames
				PopupConfig current = currentPopup;
				popup.Hide(() => {
					if (current == currentPopup)
					{
						// clear the current popup and show the next one
						currentPopup = null;
						// The hidden config stays in the queue and in popups, so it is shown again
						// when it returns to the head.
						popup.GameObject.SetActive(false);
						ShowNextIfNoneVisible(null);
					}
				});
			}
			else
			{
				ShowNextIfNoneVisible(null);
			}
		}

		private void EnableOverlay()
		{
			Showing = true;
			// The container also registers itself as a blockade in ShowOverlay, so two input
			// blockades are held while the overlay is up.
			GlobalState.Get<IBlockadeService>().Add(this);
			popupContainer.ShowOverlay();
		}

		private void DisableOverlay()
		{
			popupContainer.HideOverlay();
			GlobalState.Get<IBlockadeService>().Remove(this);

			Showing = false;
		}

		/// <summary>
		/// Only configs that have a created popup get Cleanup here. Queued configs that were never
		/// created are dropped without it.
		/// </summary>
		private void OnSceneChange() {
			currentPopup = null;
			foreach (IPopup popup in popups.Values) {
				popup.PopupConfig.Cleanup();
				Object.Destroy(popup.GameObject);
			}

			popups.Clear();
			queue.Clear();
			DisableOverlay();
		}
	}
}
