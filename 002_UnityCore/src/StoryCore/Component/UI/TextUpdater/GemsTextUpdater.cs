/*
 * Points a user-state text at the player's gems observable, which SCUserStateTextUpdater assigns
 * as Target once global state is ready.
 */
using UnityEngine;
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
	/// Component of the gems text that binds to the Gems observable
	// ------------------------------------------------------------------------
	public class GemsTextUpdater : SCUserStateTextUpdater
	{
		protected override Observable InitialTarget {
			get { return this.User.purchasables.gems; }
		}
	}
}
