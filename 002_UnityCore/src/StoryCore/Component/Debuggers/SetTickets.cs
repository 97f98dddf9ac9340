/*
 * Sets the user's ticket quantity from text input, ignoring any text that does not parse as an
 * int.
 */
using UnityCore;
using StoryCore.State;

namespace StoryCore.Component.Debuggers
{
  public class SetTickets : UnityCoreBehaviour {
    public void SetTicketsTo(string input) {
      if (int.TryParse(input, out int result)) {
        SCUser.Get().purchasables.tickets.quantity = result;
      }
    }
  }
}
