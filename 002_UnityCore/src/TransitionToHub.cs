/*
 * Asks for confirmation before leaving for the hub: SpawnPopup enqueues a generic variant popup in
 * front of the queue, titled as an exit prompt, with its home button enabled.
 */
using UnityCore;
using UnityCore.Service.Popup;
using StoryCore.Service.Popup.Config;
using UnityCore.Service.Popup.Config;

// ------------------------------------------------------------------------
/// Component to transition to the hub
// ------------------------------------------------------------------------
public class TransitionToHub : UnityCoreBehaviour
{
	private const int TRANSITION_TO_HUB_DIALOG_TYPE = StoryCore.Service.Popup.PopupType.GENERIC_VARIANT;

	/// <summary>
	/// Spawns the popup for confirmation
	/// </summary>
	public void SpawnPopup()
	{
		var popupService = GlobalState.Get<IPopupService>();
		var popupConfig = new GenericVariantPopupConfig { Type = TRANSITION_TO_HUB_DIALOG_TYPE, title = "Exit?", mainText = "Return to Home or continue reading?" };
		// Set after the initializer, but before the config is enqueued.
		popupConfig.showHomeButton = true;
		popupService.EnqueueInFront(popupConfig);
	}
}
