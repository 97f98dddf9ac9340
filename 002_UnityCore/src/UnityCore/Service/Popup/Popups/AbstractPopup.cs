using System;
using System.Collections;
using System.Collections.Generic;
using UnityCore.Service.Event;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Popup.Events;
using UnityEngine;

namespace UnityCore.Service.Popup.Popups
{
	/// <summary>
	/// Base of every popup. A popup closes once: Affirmative runs the config's affirmative
	/// actions and then closes without the close actions, Close runs the close actions. Closing
	/// cleans up the config, raises PopupClosedEvent and destroys the popup.
	/// </summary>
	public abstract class AbstractPopup<T> : UnityCoreBehaviour, IPopup where T : PopupConfig
	{
		private bool affirmed;
		private bool closed;

		public PopupConfig PopupConfig { get; private set; }

		/// <summary>
		/// Null unless a subclass sets it; PopupManager shows it right after this popup closes.
		/// </summary>
		public PopupConfig NextPopup { get; protected set; }

		public GameObject GameObject { get { return gameObject; } }

		public bool Hiding { get; private set; }

		protected T Config { get; private set; }

		/// <summary>
		/// Overrides call base first, so Config is set before they read it.
		/// </summary>
		public virtual void Setup(PopupConfig config)
		{
			PopupConfig = config;
			Config = (T)config;
		}

		/// <summary>
		/// Also redisplays a popup that PopupManager hid and deactivated.
		/// </summary>
		public virtual void Display()
		{
			gameObject.SetActive(true);
			GlobalState.Get<IEventService>().Dispatch(new PopupDisplayedEvent(this));
		}

		public virtual void Affirmative()
		{
			affirmed = true;
			RunActions(Config.affirmativeActions);
			Close();
		}

		/// <summary>
		/// A second call, for example from an affirmative action that closes the popup itself,
		/// does nothing.
		/// </summary>
		public virtual void Close()
		{
			if (closed)
			{
				return;
			}

			closed = true;
			if (!affirmed)
			{
				RunActions(Config.closeActions);
			}

			// Cleanup comes first, so a blockade held by the config is gone when the next popup
			// is displayed.
			PopupConfig.Cleanup();
			GlobalState.Get<IEventService>().Dispatch(new PopupClosedEvent(this));
			Destroy(gameObject);
		}

		/// <summary>
		/// The callback runs on the next frame. A popup closed before then is destroyed and never
		/// calls it.
		/// </summary>
		public virtual void Hide(Action action)
		{
			Hiding = true;
			StartCoroutine(HideNextFrame(action));
		}

		private IEnumerator HideNextFrame(Action action)
		{
			yield return null;

			Hiding = false;
			action();
		}

		private static void RunActions(List<Action> actions)
		{
			if (actions != null)
			{
				foreach (Action action in actions)
				{
					action();
				}
			}
		}
	}
}
