/*
 * Component that dispatches the sound for its configured type when Play is called, or on Start
 * through Frame.OnNextFrame if playOnAwake is set.
 */
using UnityCore.Service.Event;
using UnityCore.Utilities;
using UnityEngine;

namespace UnityCore.Service.Sound {
public sealed class PlaySoundClip : UnityCoreBehaviour {
    [SerializeField]
    private int type;
    [SerializeField]
    private bool playOnAwake;

    public void Start() {
        if(playOnAwake) {
            Frame.OnNextFrame(Play);
        }
    }

    public void Play() {
        PlaySoundEvent.Dispatch(type);
    }
}
}
