/*
 * Plays the music clip for a configured type by dispatching a PlayMusicEvent, optionally on Start.
 */
using System.Collections;
using UnityCore.Service.Event;
using UnityEngine;

namespace UnityCore.Service.Sound {
public sealed class MusicPlayer : UnityCoreBehaviour {
    [SerializeField]
    private int type;
    [SerializeField]
    private bool playOnAwake;
    [SerializeField]
    private bool loop;

    public void Start() {
        if(playOnAwake) {
            Play();
        }
    }

    public void Play() {
        StartCoroutine(PlayNextFrame());
    }

    private IEnumerator PlayNextFrame() {
        // Waiting one frame lets the other Start methods of the current frame run before the event
        // is dispatched.
        yield return null;

        GlobalState.Get<IEventService>().Dispatch(new PlayMusicEvent(type, loop));
    }
}
}
