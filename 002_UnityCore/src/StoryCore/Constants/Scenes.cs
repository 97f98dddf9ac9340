/*
 * Names of the hub, stage and splash scenes used in scene transitions.
 */
using UnityEngine;

namespace StoryCore.Constants
{
	// Scene names
	public class Scenes
	{
		public const string HUB  = "Hub";
		public const string STAGE  = "Stage";
		public const string SPLASH = "Splash";
	}
}
