/*
 * Sound event sent through the event service's pool: Dispatch takes a pooled instance, sets its
 * clip and dispatches it, and the int overload first looks the clip up by type.
 */
using UnityCore.Event;
using UnityCore.Service.Event;
using UnityEngine;

namespace UnityCore.Service.Sound {
public sealed class PlaySoundEvent : IGameEvent {
    public AudioClip clip;

    public static void Dispatch(AudioClip clip) {
        var gameEvent = GlobalState.Get<IEventService>().GetPooledEvent<PlaySoundEvent>();
        gameEvent.clip = clip;
        GlobalState.Get<IEventService>().DispatchPooled(gameEvent);
    }

    public static void Dispatch(int type) {
        Dispatch(GlobalState.Get<ISoundService>().GetSoundByType(type));
    }
}
}
