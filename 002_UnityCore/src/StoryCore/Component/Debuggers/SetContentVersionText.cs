/*
 * Writes the prefix followed by the configured content version into a Text element, once, on
 * Start.
 */
using StoryCore.Model;
using UnityCore;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.Debuggers
{
  public class SetContentVersionText : UnityCoreBehaviour {
    [SerializeField] Text text;
    [SerializeField] string prefix;

    void Start() {
      text.text = $"{prefix}{SCGameConfig.Get().content.version}";
    }
  }
}
