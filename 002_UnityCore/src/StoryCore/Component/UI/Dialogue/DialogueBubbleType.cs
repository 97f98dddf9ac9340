/*
 * Kinds of dialogue bubble: speech, thought or narration, with implicit values 0 to 2.
 */
namespace StoryCore.Component.UI.Dialogue
{
	public enum DialogueBubbleType
	{
		Speech,
		Thought,
		Narration,
	}
}
