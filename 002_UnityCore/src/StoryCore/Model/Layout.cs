using UnityEngine;
using StoryCore.Enums;
using System.Collections.Generic;

namespace StoryCore.Model
{
	// ------------------------------------------------------------------------
	/// Scriptable Object used to define a layout for the HomeMenu
	// ------------------------------------------------------------------------
	[CreateAssetMenu(menuName="SC/Layout")]
	public class Layout : ScriptableObject
	{
		public enum ElementType
		{
			Row,
			Grid,
			Banner
		}

		[System.Serializable]
		public class PrefabForType
		{
			public ElementType type;
			public GameObject prefab;
		}
		public List<PrefabForType> prefabs;

		[System.Serializable]
		public class Element
		{
			public ElementType type;
			public string name;

			// Background colors
			private static readonly Color DEFAULT_BANNER_BACKGROUND_COLOR = new Color(26 / 255f, 70 / 255f, 94 / 255f);
			/// <summary>
			/// Color takes 0 to 1 floats, so the 0-255 values are divided by 255.
			/// </summary>
			private static readonly Color DEFAULT_CONTENT_BACKGROUND_COLOR = new Color(12 / 255f, 32 / 255f, 43 / 255f);
			public Color bannerBackgroundColor = DEFAULT_BANNER_BACKGROUND_COLOR;
			public Color contentBackgroundColor = DEFAULT_CONTENT_BACKGROUND_COLOR;

			// Story lists
			public List<HubCategories> categories;
			public List<long> stories;
			/// <summary>
			/// Element story-count bounds: at least 1 story, and up to 10 per category.
			/// </summary>
			public long minStories = 1;
			public long maxCategoryStories = 10;
		}
		public Element[] elements;
	}
}
