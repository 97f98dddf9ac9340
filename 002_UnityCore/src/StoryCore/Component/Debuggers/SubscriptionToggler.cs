/*
 * A debug toggle for the user's subscribed flag. It shows the stored value once global state is
 * ready and writes every change straight back.
 */
using UnityCore;
using StoryCore.State;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.Debuggers
{
  public class SubscriptionToggler : UnityCoreBehaviour {
    [SerializeField] Toggle toggle;

    void Start() {
      WhenGlobalStateIsReady(() => {
        toggle.isOn = SCUser.Get().subscribed;
      });
    }

    public void SetNewValue(bool newValue) {
      SCUser.Get().subscribed = newValue;
    }
  }
}
