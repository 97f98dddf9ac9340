/*
 * Auto-scrolling carousel that waits until the end of the frame after the StoryCore blockade
 * stops, then rescales its own layout element and each entry's layout element to the current rect
 * width.
 */
using UnityCore;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityCore.Utilities;
using UnityCore.UI.ScrollRect;
using UnityEngine;
using UnityEngine.UI;
using System;

public class TJAutoScrollCarousel : AutoScrollCarousel
{
		[SerializeField] LayoutElement layoutElement;

		override protected void Start()
		{
			base.Start();

			GlobalState.Get<IEventService>().AddEventHandler<StopBlockadeEvent>(OnStopBlockade);
		}

		void OnStopBlockade(StopBlockadeEvent gameEvent)
		{
			if (gameEvent.Type == BlockadeType.StoryCore)
			{
				Frame.AtEndOfFrame(Resize);
			}
		}

		void Resize()
		{
			try
			{
				var rectTransform = transform as RectTransform;
				float newWidth = (rectTransform.offsetMax - rectTransform.offsetMin).x;
				// Height scales with width to keep proportions: a minWidth of 400 with a new width
				// of 600 gives a scale of 1.5, so a minHeight of 200 becomes 300.
				float scale = newWidth / layoutElement.minWidth;

				layoutElement.minWidth = newWidth;
				layoutElement.minHeight *= scale;

				ResizeEntries();
			}
			catch (Exception) { }
		}

		void ResizeEntries()
		{
			var entryLayouts = scrollRect.content.GetComponentsInChildren<LayoutElement>();
			Array.ForEach(entryLayouts, e => {
				e.minWidth = layoutElement.minWidth; 
				e.minHeight = layoutElement.minHeight;
			});
		}
}
