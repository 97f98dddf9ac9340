/*
 * Covers the scene at startup, blocking loading once global state is ready. FadeOut swaps that for
 * a scene-change and input blockade while fading the logo and background toward 0 over duration.
 * When the background fade finishes, it destroys the overlay, lifts that blockade and dispatches
 * AppInitEndEvent.
 */
using UnityCore;
using UnityCore.Service.Analytics.Events;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityCore.Utilities;
using UnityCore.Utilities.Mutation;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.UI {
  public class IntroOverlay : UnityCoreBehaviour {
    [SerializeField]
    private Image background;

    [SerializeField]
    private Image logo;

    [SerializeField]
    private float duration;

    public void FadeOut() {
      Unblock(BlockadeType.Loading);
      Block(BlockadeType.SceneChange | BlockadeType.Input);

      Mutate.OverTime(duration, new LerpColor(this.logo, 0, null));
      Mutate.OverTime(duration, new LerpColor(this.background, 0, () => {
        Destroy(this.gameObject);
        Unblock(BlockadeType.SceneChange | BlockadeType.Input);
        GlobalState.Get<IEventService>().Dispatch(new AppInitEndEvent());
      }));
    }

    private void Start() {
      WhenGlobalStateIsReady(() => { Block(BlockadeType.Loading); });
    }
  }
}
