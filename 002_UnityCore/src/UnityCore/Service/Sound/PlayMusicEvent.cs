/*
 * Game event carrying a music clip and a loop flag; the int constructor resolves the clip through
 * the sound service when the event is built.
 */
using UnityCore.Event;
using UnityEngine;

namespace UnityCore.Service.Sound {
public sealed class PlayMusicEvent : IGameEvent {
    public AudioClip clip;
    public bool loop;

    public PlayMusicEvent(AudioClip clip, bool loop) {
        this.clip = clip;
        this.loop = loop;
    }

    public PlayMusicEvent(int type, bool loop) {
        clip = GlobalState.Get<ISoundService>().GetMusicByType(type);
        this.loop = loop;
    }
}
}
