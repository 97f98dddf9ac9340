/*
 * Fills a pre-story popup with a story's cover, title, chapter progress, author and synopsis, and
 * turns the player's button presses into a chapter transition. Setup reads the latest saved
 * chapter data and derives latestChapterIndex, and CurrentChapterIndex uses that chapter, or the
 * next one once it is complete. Unlock pings the connection service, checks offline content, and
 * spends the chapter's cost through the purchasables. After that it records a read, sends
 * analytics and, past the first chapter, requests an interstitial before continuing. Each way into
 * reading queues a transition action on the config with PrepareTransition and then calls
 * Affirmative.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCore.Utilities;
using UnityCore;
using UnityCore.Service.Asset;
using UnityCore.Service.Connection;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Popups;
using UnityCore.Service.Popup.Config;
using StoryCore.Service.Popup.Config;
using StoryCore.Model;
using StoryCore.Service;
using StoryCore.State;
using System.Collections.Generic;
using StoryCore.Service.Analytics.Events;
using System;
using UnityCore.Service.Placement;
using UnityCore.Service.Popup.Events;
using UnityCore.Service.Event;
using UnityCore.Service.Blockade;

namespace StoryCore.Component.UI.Popup
{
	// ------------------------------------------------------------------------
	/// Component of the pre story popup
	// ------------------------------------------------------------------------
	public class PreStoryPopup : AbstractPopup<PreStoryPopupConfig>
	{
		/// Purchase item
		private const string PURCHASE_ITEM = "chapter_unlock";

		/// Popup type of the no connection popup
		private const int OK_POPUP_TYPE = UnityCore.Service.Popup.PopupType.NO_CONNECTION;

		/// Placement type of the interstitial ad
		private const int INTERSTITIAL_PLACEMENT_TYPE = PlacementType.LEVEL_UNLOCK;

		[SerializeField]
		private Text titleText;

		[SerializeField]
		private Text chapterText;

		[SerializeField]
		private Text authorText;

		[SerializeField]
		private Text synopsisText;

		[SerializeField]
		private Text ticketCostText;

		[SerializeField]
		private Image coverImage;

		[SerializeField]
		private GameObject readButton;

		[SerializeField]
		private GameObject continueButton;


		#region Data
		private ChapterData chapterData;

		/// <summary>
		/// Worked example: saved key 2 with complete set gives 3, saved key 2 unfinished gives 2,
		/// and no saved data gives 0, because latestChapterIndex stays 0 and LatestChapterComplete
		/// is false.
		/// </summary>
		private int CurrentChapterIndex {
			get { return LatestChapterComplete ? NextChapterIndex : latestChapterIndex; }
		}

		private bool LatestChapterComplete {
			get { return chapterData != null && chapterData.complete; }
		}

		/// <summary>
		/// Zero-based chapter index taken from the saved chapter data's Key in Setup; stays 0 when
		/// nothing has been saved.
		/// </summary>
		private int latestChapterIndex = 0;

		private int NextChapterIndex {
			get { return latestChapterIndex + 1; }
		}
		#endregion


		public override void Setup(PopupConfig config)
		{
			base.Setup(config);

			// The sprite is assigned in the callback whenever the asset service delivers it, so
			// the cover may appear after the text fields below are filled.
			GlobalState.Get<IAssetService>().LoadAssetAsync<Sprite>(Config.Story.preStoryImage, delegate (Sprite image) {
				this.coverImage.sprite = image;
			});

			this.chapterData = Config.Story.GetLatestSavedChapterData();

			bool chapterDataExists = (chapterData != null);
			// With no saved data the index falls back to the first chapter, 0.
			this.latestChapterIndex = (chapterDataExists) ? Convert.ToInt32(this.chapterData.Key) : 0;

			int totalChaptersCount = Config.Story.chapters.Count;
			// The displayed number is one-based and capped at the chapter count: with 5 chapters
			// and index 4 complete, CurrentChapterIndex is 5 but the label still reads Chapter 5
			// of 5.
			int currentDisplayChapterIndex = Mathf.Min(CurrentChapterIndex + 1, totalChaptersCount);

			this.titleText.text = Config.Story.title;
			this.chapterText.text = string.Format("Chapter {0} of {1}", currentDisplayChapterIndex, totalChaptersCount);
			this.authorText.text = string.Format("By {0}", Config.Story.author);
			this.synopsisText.text = Config.Story.description;
			// Read shows for a story never started, or when the saved chapter is complete and
			// another follows; saved index 1 complete with 3 chapters gives NextChapterIndex 2 <
			// 3. The cost lookup runs only when Read is active, which keeps CurrentChapterIndex
			// inside the chapter list.
			this.readButton.SetActive(!chapterDataExists || (chapterData.complete && NextChapterIndex < totalChaptersCount));
			if (readButton.activeSelf)
			{
				this.ticketCostText.text = Config.Story.chapters[this.CurrentChapterIndex].ticketCost.ToString();
			}
			// Continue shows only for an unfinished saved chapter, so it is never active together
			// with Read; when the last chapter is complete neither shows.
			this.continueButton.SetActive(chapterDataExists && !chapterData.complete);
		}

		// -- Buttons ----
		/// <summary>
		/// Purchase next episode
		/// </summary>
		public void Unlock()
		{
			// UnlockIfConnected receives the ping result, so nothing is spent before connectivity
			// is known.
			GlobalState.Get<IConnectionService>().Ping(UnlockIfConnected);
		}

		/// <summary>
		/// Continue story
		/// </summary>
		public void Continue()
		{
			this.Continue(this.CurrentChapterIndex);
		}

		/// <summary>
		/// Continue story at index
		/// </summary>
		/// <param name="index">Index.</param>
		public void Continue(int index)
		{
			// Queues the transition to the given chapter on the config, then confirms the popup.
			this.PrepareTransition(index);
			this.Affirmative();
		}

		/// <summary>
		/// Restart story
		/// </summary>
		public void Restart()
		{
			// A finished story restarts at chapter 0, otherwise the saved chapter is replayed:
			// with 4 chapters, saved index 3 complete gives 4 >= 4 and so 0; saved index 1
			// complete replays index 1.
			bool latestChapterCompleteWithNoneRemaining = LatestChapterComplete && NextChapterIndex >= Config.Story.chapters.Count;
			int firstChapterIndex = latestChapterCompleteWithNoneRemaining ? 0 : latestChapterIndex;
			// Saved progress for the chosen chapter is deleted and its read count incremented
			// before the transition is queued.
			SCUser.Get().stories[Config.Story.id].Delete(firstChapterIndex);
			SCUser.Get().stories[Config.Story.id].IncrementReadCount(firstChapterIndex);
			this.PrepareTransition(firstChapterIndex);
			this.Affirmative();
		}
		// ---------------

		// -- Instance ----
		private void UnlockIfConnected(bool online)
		{
			SCSceneHandler sceneHandler = SCSceneHandler.Get();
			// The no-connection popup appears only when offline and the current chapter's content
			// is unavailable; offline with content present still goes on to purchase.
			if (!online && !sceneHandler.ContentAvailableForStory(Config.Story, CurrentChapterIndex))
			{
				var popupService = GlobalState.Get<IPopupService>();
				var popupConfig = new GenericPopupConfig
				{
					title = "No Connection",
					mainText = "Please reconnect to access this downloadable content.",
					Type = OK_POPUP_TYPE,
					Priority = PopupPriority.High,
				};
				popupService.EnqueueInFront(popupConfig);
				return;
			}
			StoryCore.State.Purchasables purchasables = GlobalState.Get<ISCUserStateService>().purchasables;

			Chapter chapter = Config.Story.chapters[CurrentChapterIndex];
			// UnlockChapter is the callback for when the cost has been spent.
			purchasables.SpendOrShowStore(chapter.ticketCost, chapter.gemCost, UnlockChapter);
		}

		private void PrepareTransition(int chapterIndex)
		{
			// The list is created on first use and each call appends, so two calls queue two
			// transitions.
			this.Config.affirmativeActions = this.Config.affirmativeActions ?? new List<Action>();
			this.Config.affirmativeActions.Add(delegate {
				SCSceneHandler sceneHandler = SCSceneHandler.Get();
				// chapterIndex is captured by the closure, so the transition uses the index passed
				// in, not CurrentChapterIndex at run time.
				sceneHandler.TransitionToStory(this.Config.Story, chapterIndex);
			});
		}

		private void UnlockChapter()
		{
			this.IncrementReadCount();

			// Analytics
			this.DispatchUnlockAnalytics();

			// Show an Interstitial ad if this is not the first chapter
			if (CurrentChapterIndex > 0)
			{
				// For chapter index 1 and above a placement is requested: failure continues at
				// once, success waits for a PopupDisplayedEvent before continuing.
				IPlacementService placementService = GlobalState.Get<IPlacementService>();
				var placementRequest = new PlacementRequest(INTERSTITIAL_PLACEMENT_TYPE);
				placementRequest.OnSuccess = delegate {
					GlobalState.Get<IEventService>().AddEventHandler<PopupDisplayedEvent>(OnVideoAdComplete);
				};
				placementRequest.OnFailure = Continue;
				placementService.Request(placementRequest);
			} else {
				this.Continue();
			}
		}

		private void OnVideoAdComplete(PopupDisplayedEvent gameEvent)
		{
			// Continues only for this popup's own config while placements are not blocked; the
			// handler removes itself so a later event does not continue again.
			if (gameEvent.PopupConfig == Config && !Blockade.IsBlocked(BlockadeType.Placements))
			{
				GlobalState.Get<IEventService>().RemoveEventHandler<PopupDisplayedEvent>(OnVideoAdComplete);
				Continue();
			}
		}

		private void IncrementReadCount()
		{
			SCUser.Get().stories[Config.Story.id].IncrementReadCount(this.CurrentChapterIndex);
		}

		private void DispatchUnlockAnalytics()
		{
			// One event per currency with a positive cost, so a chapter costing 2 tickets and 0
			// gems sends only the tickets event.
			var chapter = Config.Story.chapters[CurrentChapterIndex];
			var purchasables = SCUser.Get().purchasables;

			// Log Premium-Currency Spent, Get
			this.SendUnlockEvent(purchasables.gems.Key, chapter.gemCost);
			// Log Free-Currency Spent, Get
			this.SendUnlockEvent(purchasables.tickets.Key, chapter.ticketCost);
		}

		private void SendUnlockEvent(string type, long amount)
		{
			// Only log an event if this resource was used
			if (amount <= 0) return;

			var eventService = GlobalState.Get<IEventService>();
			// ChapterID and VariantID use CurrentChapterIndex as it is when the event is built.
			eventService.Dispatch(new ChapterUnlockEvent()
			{
				Currency = type,
				Amount = amount,
				ItemID = PURCHASE_ITEM,
				StoryID = Config.Story.id,
				ChapterID = CurrentChapterIndex,
				VariantID = Config.Story.GetVariant(CurrentChapterIndex),
			});

		}
		// ---------------
	}
}
