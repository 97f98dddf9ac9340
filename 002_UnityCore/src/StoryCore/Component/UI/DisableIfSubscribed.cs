/*
 * Switches a currency display between its normal and subscribed looks. While the user is
 * subscribed, the text field and plus button are hidden, the store button is disabled, and an
 * infinity icon shows instead. The user's state is applied once global state is ready and again on
 * each change notification from the user object. That listener is removed when the component is
 * destroyed.
 */
using StoryCore.State;
using UnityCore;
using UnityCore.Model;
using UnityCore.Service.Analytics;
using UnityCore.Service.Analytics.Events;
using UnityCore.Service.Event;
using UnityCore.State;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.UI {
  public class DisableIfSubscribed : UnityCoreBehaviour {
    [SerializeField]
    private Text textfield;

    [SerializeField]
    private Image infinity;

    [SerializeField]
    private Image plusButtonImage;

    [SerializeField]
    private Button storeButton;

    private void Start() {
      WhenGlobalStateIsReady(() => {
        SCUser user = SCUser.Get();
        user.AddListener(OnStateChange);
        ConfigureStore(user.subscribed);
      });
    }

    protected override void OnDestroy() {
      SCUser.Get().RemoveListener(OnStateChange);
    }
    
    private void OnStateChange(Observable target) {
      bool subscribed = (target as BaseUser).subscribed;
      ConfigureStore(subscribed);
    }

    private void ConfigureStore(bool subscribed) {
      // The plus button and store button are optional and are skipped when unassigned; the text
      // field and infinity image are always used.
      if (this.plusButtonImage != null) {
        plusButtonImage.gameObject.SetActive(!subscribed);
      }

      if (storeButton != null) {
        storeButton.interactable = !subscribed;
      }

      textfield.gameObject.SetActive(!subscribed);
      infinity.gameObject.SetActive(subscribed);
    }
  }
}
