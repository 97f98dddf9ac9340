/*
 * Actor event carrying an actor name and whether to display that actor on the right; both are
 * fixed at construction.
 */
using StoryCore.Event.Stage.Actor;

namespace Event.Stage.Actor
{
    public class ActorSideChangeEvent : IActorEvent 
    {
        public ActorSideChangeEvent(string actorName, bool displayOnRight)
        {
            ActorName = actorName;
            DisplayOnRight = displayOnRight;
        }

        public string ActorName { get; private set; }
        public bool DisplayOnRight { get; private set; }
    }
}
