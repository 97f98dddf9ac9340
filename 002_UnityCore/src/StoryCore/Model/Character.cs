/*
 * Asset describing a character's name, avatar, outfit, side and dialogue bubble styling, with a
 * context-menu command that writes these settings out as ink tag lines, one per setting.
 */
using UnityEngine;
using StoryCore.Component.UI.Dialogue;
using System;

namespace StoryCore.Model
{
	// ------------------------------------------------------------------------
	/// Scriptable Object used to define a character in the game
	// ------------------------------------------------------------------------
	[CreateAssetMenu(menuName="SC/Character")]
	public class Character : ScriptableObject
	{
		// Character status
		public string actorName;
		public string avatar;
		public string outfit;
        public bool displayOnRight;
        public float bubbleFillRate;
        public DialogueBubbleType defaultBubbleType;
        /// <summary>
        /// Defaults are an opaque white bubble with opaque black text.
        /// </summary>
        public Color32 bubbleBackgroundColor = new Color32(255,255,255,255);
        public Color32 bubbleTextColor = new Color32(0,0,0,255);

		#region Build INK String
		[ContextMenu("GetINKScript")]
		public string GetINKScript()
		{
            string script = string.Empty;
            script += String.Format("# actor_name: {0}\n", actorName);
            script += String.Format("# avatar: {0}\n", avatar);
            script += String.Format("# outfit: {0}\n", outfit);
            // The bool prints as True or False.
            script += String.Format("# display_on_right: {0}\n", displayOnRight);
            // Converting Color32 to Color maps 0-255 bytes to 0-1 floats, so the default white
            // background is written as 1, 1, 1, 1.
            Color color = bubbleBackgroundColor;
            script += String.Format("# bubble_background_color: {0}, {1}, {2}, {3}\n", color.r, color.g, color.b, color.a);
            color = bubbleTextColor;
            script += String.Format("# bubble_text_color: {0}, {1}, {2}, {3}\n", color.r, color.g, color.b, color.a);
            script += String.Format("# bubble_fill_rate: {0}\n", bubbleFillRate);
            // The enum prints by its member name.
            script += String.Format("# bubble_type: {0}\n", defaultBubbleType);
            return script;
		}
		#endregion
	}
}
