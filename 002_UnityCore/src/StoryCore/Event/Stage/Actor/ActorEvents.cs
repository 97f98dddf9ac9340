/*
 * Event payloads for actors on the stage: avatar asset changes, color changes, dialogue lines and
 * speaker changes. The avatar, color and speaker events implement IActorEvent through ActorName,
 * while DialogueEvent carries only its text. The bubble and text color events add no data and
 * differ from ColorChangeEvent only by type, so handlers can tell which color applies.
 */
using UnityCore.Event;
using System.Collections.Generic;
using UnityEngine;

namespace StoryCore.Event.Stage.Actor
{
	// ------------------------------------------------------------------------
	/// Event thrown when a actor's avatar changes
	// ------------------------------------------------------------------------
	public class AvatarChangeEvent : IActorEvent
	{
		public string ActorName { get; private set; }
		public string AssetName { get; private set; }

		public AvatarChangeEvent(string actorName, string assetName)
		{
			this.ActorName = actorName;
			this.AssetName = assetName;
		}
	}

	// ------------------------------------------------------------------------
	/// Event thrown when a color on the actor is changed
	// ------------------------------------------------------------------------
	public class ColorChangeEvent : IActorEvent
	{
		public string ActorName { get; private set; }
		/// <summary>
		/// Stored as given; the subclasses below only forward to this constructor.
		/// </summary>
		public Color Color { get; private set; }

		public ColorChangeEvent(string actorName, Color color)
		{
			this.ActorName = actorName;
			this.Color = color;
		}
	}

    // ------------------------------------------------------------------------
    /// Event thrown when the bubble color changes
    // ------------------------------------------------------------------------
    public class BubbleColorChangeEvent : ColorChangeEvent
    {
        /// <summary>
        /// Both values go to ColorChangeEvent, which stores them.
        /// </summary>
        public BubbleColorChangeEvent(string actorName, Color color) : base(actorName, color) { }
    }

    // ------------------------------------------------------------------------
    /// Event thrown when the text color changes
    // ------------------------------------------------------------------------
    public class TextColorChangeEvent : ColorChangeEvent
	{
        public TextColorChangeEvent(string actorName, Color color) : base(actorName, color) { }
    }

	// ------------------------------------------------------------------------
	/// Event thrown with a line of dialogue
	// ------------------------------------------------------------------------
	public class DialogueEvent : IGameEvent
	{
		/// <summary>
		/// Not an IActorEvent, so no actor name travels with the line.
		/// </summary>
		public string Text { get; private set; }

		public DialogueEvent(string text)
		{
			this.Text = text;
		}
	}

	// ------------------------------------------------------------------------
	/// Event thrown when the actor changes
	// ------------------------------------------------------------------------
	public class SpeakerChangeEvent : IActorEvent
	{
		public string ActorName { get; private set; }
		/// <summary>
		/// The tags list passed in is kept by reference.
		/// </summary>
		public List<string> Tags { get; private set; }

		public SpeakerChangeEvent(string actorName, List<string> tags)
		{
			this.ActorName = actorName;
			this.Tags = tags;
		}
	}
}
