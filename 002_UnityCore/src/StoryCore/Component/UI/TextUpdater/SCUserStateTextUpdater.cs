/*
 * Base for texts tied to a value in the player's state: Start waits for global state to be ready,
 * then Initialize sets the updater's Target to the subclass's InitialTarget.
 */
using UnityCore.UI.Text;
using UnityCore.Utilities;
using StoryCore.State;
using UnityCore.Service.Event;
using UnityCore.Model;
using UnityCore;
using UnityCore.Event;

namespace StoryCore.Component.UI.TextUpdater
{
	// ------------------------------------------------------------------------
	/// Component of a text that updates based on an observable of the user state
	// ------------------------------------------------------------------------
	public abstract class SCUserStateTextUpdater : UITextUpdater
	{
		/// <summary>
		/// Looked up from GlobalState on each access, so it is usable only after global state is
		/// ready.
		/// </summary>
		protected ISCUserStateService User {
			get { return GlobalState.Get<ISCUserStateService>(); }
		}

		protected abstract Observable InitialTarget { get; }

		protected override void Start()
		{
			base.Start();
			WhenGlobalStateIsReady(Initialize);
		}

		/// <summary>
		/// Overrides should call this first so Target is set before they use it.
		/// </summary>
		protected virtual void Initialize()
		{
			this.Target = this.InitialTarget;
		}
	}
}
