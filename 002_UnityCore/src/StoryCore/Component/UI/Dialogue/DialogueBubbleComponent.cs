/*
 * Minimal contract for a dialogue bubble: one parameterless Display call.
 */
namespace StoryCore.Component.UI.Dialogue
{
	public interface DialogueBubbleComponent
	{
		void Display();
	}
}
