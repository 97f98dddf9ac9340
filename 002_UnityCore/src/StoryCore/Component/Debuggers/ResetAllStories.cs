/*
 * A debug action that deletes every saved story for the user and then transitions back to the Hub
 * scene.
 */
using StoryCore.Service;
using StoryCore.State;
using UnityCore;

namespace StoryCore.Component.Debuggers
{
  public class ResetAllStories : UnityCoreBehaviour {
    public void Reset() {
      SCUser.Get().stories.DeleteAll();
      SCSceneHandler.Get().TransitionToScene("Hub");
    }
  }
}
