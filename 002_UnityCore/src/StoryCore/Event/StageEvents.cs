using UnityCore.Event;
using UnityCore.Service;
using StoryCore.Constants;
using StoryCore.Component.Ink;
using StoryCore.State;

namespace StoryCore.Event
{
	// ------------------------------------------------------------------------
	/// Event thrown when the chapter starts
	// ------------------------------------------------------------------------
	public class ChapterStartEvent : IGameEvent
	{
	}

	// ------------------------------------------------------------------------
	/// Event thrown when the chapter ends
	// ------------------------------------------------------------------------
	public class ChapterEndEvent : IGameEvent
	{
		/// <summary>
		/// Creating this event counts a completed chapter, so construct it only once per chapter
		/// end.
		/// </summary>
		public ChapterEndEvent () : base()
		{
			SCUser.Get().statistics.chaptersCompleted += 1;
		}
	}

	// ------------------------------------------------------------------------
	/// Event thrown to start a dramatic pause
	// ------------------------------------------------------------------------
	public class DramaticPauseEvent : IGameEvent
	{
		/// <summary>
		/// Length of the pause in seconds.
		/// </summary>
		public float DurationInSeconds { get; private set; }

		public DramaticPauseEvent(float durationInSeconds)
		{
			this.DurationInSeconds = durationInSeconds;
		}
	}

	// ------------------------------------------------------------------------
	/// Event thrown when the dramatic pause is complete
	// ------------------------------------------------------------------------
	public class DramaticPauseCompleteEvent : IGameEvent
	{
		public DramaticPauseCompleteEvent()
		{
		}
	}
	// ------------------------------------------------------------------------
	/// Event thrown when the stage is done transitioning
	// ------------------------------------------------------------------------
	public class StageFadeCompleteEvent : IGameEvent
	{
		/// <summary>
		/// True when the stage faded in, false when it faded out.
		/// </summary>
		public bool FadeIn { get; private set; }
		public StageFadeCompleteEvent(bool fadeIn)
		{
			this.FadeIn = fadeIn;
		}
	}

	// ------------------------------------------------------------------------
	/// Event thrown when tollbooth is reached
	// ------------------------------------------------------------------------
	public class TollboothEvent : IGameEvent
	{
		/// <summary>
		/// Creating this event counts a tollbooth reached; TollboothPopup creates one each time it
		/// is set up.
		/// </summary>
		public TollboothEvent()
		{
			SCUser.Get().statistics.tollboothsReached += 1;
		}
	}

	// ------------------------------------------------------------------------
	/// Event thrown when the user idles
	// ------------------------------------------------------------------------
	public class IdlePromptActivateEvent : IGameEvent
	{
	}

	// ------------------------------------------------------------------------
	/// Event thrown when we transition out of the stage
	// ------------------------------------------------------------------------
	public class StageTransitionEvent : IGameEvent
	{
		public InkScene CurrentScene { get; private set; }
		public StageTransitionEvent(InkScene currentScene)
		{
			this.CurrentScene = currentScene;
		}
	}
}
