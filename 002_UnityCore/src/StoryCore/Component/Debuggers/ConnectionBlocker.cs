/*
 * A debug control over the Blocker component on the app root transform. Once global state is ready
 * it copies the blocker's state into the toggle, and Block and Unblock only call through when the
 * state would actually change.
 */
using UnityCore;
using UnityCore.Service.Blockade;
using UnityCore.Service.Transform;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.Debuggers
{
  public class ConnectionBlocker : UnityCoreBehaviour {
    [SerializeField] Toggle offlineToggle;

    Blocker blocker;

    void Start() {
      WhenGlobalStateIsReady(() => {
        Transform appTransform = GlobalState.Get<ITransformService>().Get((int)TransformRoot.APP);
        blocker = appTransform.GetComponent<Blocker>();

        offlineToggle.isOn = blocker.Blocking;
      });
    }

    public void Block() {
      if (!blocker.Blocking) {
        blocker.Block();
      }
    }

    public void Unblock() {
      if (blocker.Blocking) {
        blocker.Unblock();
      }
    }
  }
}
