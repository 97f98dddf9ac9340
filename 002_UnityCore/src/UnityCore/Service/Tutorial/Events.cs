/*
 * Defines the tutorial events passed through the event service. They cover a request to show a
 * tutorial by ID, an active flag, a bare completion signal, and progress carrying a trigger with
 * an optional level and identifier.
 */
using UnityCore.Event;

namespace UnityCore.Service.Tutorial
{
    public class ShowTutorialEvent : IGameEvent
    {
        public string id;
        /// <summary>
        /// Carried alongside the tutorial ID so that the handler of the show request can leave the
        /// loading overlay off.
        /// </summary>
        public bool disableLoadingOverlay;

        public ShowTutorialEvent(string id, bool disableLoadingOverlay)
        {
            this.id = id;
            this.disableLoadingOverlay = disableLoadingOverlay;
        }
    }

    public class TutorialActiveEvent : IGameEvent
    {
        public bool active;
        public TutorialActiveEvent(bool active)
        {
            this.active = active;
        }
    }

    public class TutorialCompleteEvent : IGameEvent
    {
    }

    public sealed class TutorialProgressEvent : IGameEvent
    {
        public TutorialTrigger trigger;
        public long level;
        public string identifier;

        public TutorialProgressEvent(TutorialTrigger trigger)
        {
            this.trigger = trigger;
        }

        /// <summary>
        /// The constructors chain, so any value not passed keeps its default: level 0 and a null
        /// identifier.
        /// </summary>
        public TutorialProgressEvent(TutorialTrigger trigger, long level) : this(trigger)
        {
            this.level = level;
        }

        public TutorialProgressEvent(TutorialTrigger trigger, long level, string identifier) : this(trigger, level)
        {
            this.identifier = identifier;
        }
    }
}
