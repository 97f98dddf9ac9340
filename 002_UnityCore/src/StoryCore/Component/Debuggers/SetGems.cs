/*
 * Sets the user's gem quantity from text input; input that does not parse as an int is ignored.
 */
using UnityCore;
using StoryCore.State;

namespace StoryCore.Component.Debuggers
{
  public class SetGems : UnityCoreBehaviour {
    public void SetGemsTo(string input) {
      if (int.TryParse(input, out int result)) {
        SCUser.Get().purchasables.gems.quantity = result;
      }
    }
  }
}
