/*
 * A debug fast-forward that, while its toggle is on, runs a coroutine calling the Director's Click
 * once per frame. A choice-reached event stops the coroutine and turns the toggle off, so play
 * halts where the user must pick.
 */
using System.Collections;
using StoryCore.Event;
using UnityCore;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.Debuggers
{
  public class FastForward : UnityCoreBehaviour {
    [SerializeField] Toggle toggle;
    [SerializeField] Director director;

    Coroutine activeCoroutine;

    void Start() {
      WhenGlobalStateIsReady(() => {
        GlobalState.Get<UnityCore.Service.Event.IEventService>().AddEventHandler<ChoiceReachedEvent>(Stop);
      });
    }

    protected override void OnDestroy() {
      base.OnDestroy();
      GlobalState.Get<UnityCore.Service.Event.IEventService>().RemoveEventHandler<ChoiceReachedEvent>(Stop);
    }

    public void ProcessToggle(bool fastForwarding) {
      if (fastForwarding) {
        // The null-coalescing assignment stops a second toggle-on from starting another coroutine
        // while one is already running.
        activeCoroutine = activeCoroutine ?? StartCoroutine(ClickForever());
      }

      else {
        Stop();
      }
    }

    void Stop() {
      // Does nothing when no coroutine is running, so stray choice events or toggle-offs are
      // harmless.
      if (activeCoroutine != null) {
        StopCoroutine(activeCoroutine);
        activeCoroutine = null;
        toggle.isOn = false;
      }
    }

    IEnumerator ClickForever() {
      while (true) {
        director.Click();
        yield return null;
      }
    }
  }
}
