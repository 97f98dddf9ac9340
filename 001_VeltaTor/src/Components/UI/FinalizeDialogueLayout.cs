/*
 * Freezes a dialogue element's current size once a dialogue event arrives while the StoryCore
 * blockade is off. The handler registered in Start unregisters itself, copies the rect size into
 * the LayoutElement minimums, destroys the listed components, fires the final events, fits any
 * BoxCollider2D, then removes this behaviour.
 */
using System.Collections.Generic;
using StoryCore.Event.Stage.Actor;
using UnityCore;
using UnityCore.Event;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityCore.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Components.UI
{
	public class FinalizeDialogueLayout : UnityCore.UnityCoreBehaviour
	{
		[SerializeField] List<Component> componentsToDestroy;
		[Space(30), SerializeField] UnityEvent finalEvents;

		void Start()
		{
			WhenGlobalStateIsReady(() =>
				UnityCore.GlobalState.Get<IEventService>().AddEventHandler<DialogueEvent>(OnDialogue)
			);
		}

		void FinalizeLayout()
		{
			// The measured size is stored before the listed components are destroyed, so the
			// LayoutElement holds that size afterwards.
			var rectTransform = transform as RectTransform;
			LayoutElement self = GetComponent<LayoutElement>();
			self.minWidth = rectTransform.rect.width;
			self.minHeight = rectTransform.rect.height;

            self.enabled = true;

			componentsToDestroy.ForEach(component => Destroy(component));

			finalEvents.Invoke();

			ResizeCollider();
			Destroy(this);
		}

		void OnDialogue(DialogueEvent gameEvent)
		{
			if (!Blockade.IsBlocked(BlockadeType.StoryCore))
			{
				UnityCore.GlobalState.Get<IEventService>().RemoveEventHandler<DialogueEvent>(OnDialogue);
				FinalizeLayout();
			}
		}

		void ResizeCollider()
		{
			var collider = gameObject.GetComponent<BoxCollider2D>();
			if (collider)
			{
				collider.size = gameObject.GetComponent<RectTransform>().sizeDelta;
			}
		}
	}
}
