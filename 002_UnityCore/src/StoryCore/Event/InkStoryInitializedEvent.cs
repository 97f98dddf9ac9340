/*
 * Carries the initialized ink Story together with the InkExternalFunctionHandler set up for it, so
 * handlers of this event receive both in one payload.
 */
using UnityCore.Event;
using StoryCore.Component.Ink;
using Ink.Runtime;

namespace StoryCore.Event
{
	// ------------------------------------------------------------------------
	/// Event thrown when the story is initialized
	// ------------------------------------------------------------------------
	public class InkStoryInitializedEvent : IGameEvent
	{
		public Story Story { get; private set; }

		public InkExternalFunctionHandler FunctionHandler { get; private set; }

		public InkStoryInitializedEvent(Story story, InkExternalFunctionHandler functionHandler)
		{
			this.Story = story;
			this.FunctionHandler = functionHandler;
		}
	}
}
