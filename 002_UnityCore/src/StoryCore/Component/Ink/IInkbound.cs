/*
 * Implemented by components that receive the InkStoryInitializedEvent when an Ink story is set up.
 */
namespace StoryCore.Component.Ink
{
	using StoryCore.Event;

	public interface IInkbound
	{
		void OnInkStoryInitialized(InkStoryInitializedEvent gameEvent);
	}
}
