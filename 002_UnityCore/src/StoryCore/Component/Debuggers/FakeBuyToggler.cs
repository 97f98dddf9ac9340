/*
 * A debug toggle bound to the config's fakePurchasesOnDebugBuild flag. It shows the flag's value
 * once global state is ready and writes each new toggle value straight back.
 */
using UnityCore;
using UnityCore.Model;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.Debuggers
{
  public class FakeBuyToggler : UnityCoreBehaviour {
    [SerializeField] Toggle toggle;

    void Start() {
      WhenGlobalStateIsReady(() => {
        toggle.isOn = UnityCoreConfig.Get().stores.fakePurchasesOnDebugBuild;
      });
    }

    public void SetNewValue(bool newValue) {
      UnityCoreConfig.Get().stores.fakePurchasesOnDebugBuild = newValue;
    }
  }
}
