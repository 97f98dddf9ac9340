/*
 * Treats Escape as the back button. On the frame it is pressed, only the most recently added
 * listener is notified, and with no listeners nothing happens.
 */
using System.Linq;
using UnityEngine;

namespace UnityCore.Service.Input.Handlers {
  public sealed class AndroidBackButton : AbstractInputHandler, IInputHandler {

    private const KeyCode ANDROID_BACK_BUTTON = KeyCode.Escape;

    public AndroidBackButton () { }

    public bool IsValid {
      get { return true; }
    }

    public void Update () {
      if (UnityEngine.Input.GetKeyDown (ANDROID_BACK_BUTTON) && Count > 0) {
        Listeners.Last().Notify();
      }
    }
  }
}
