using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using StoryCore.Enums;
using UnityCore;
using UnityCore.Service.Asset;
using UnityEngine;

namespace StoryCore.Model
{
	// ------------------------------------------------------------------------
	/// The story catalogue, read from the "StoryList" JSON text asset that the content provides
	// ------------------------------------------------------------------------
	public class StoryList
	{
		/// <summary>
		/// Asset name of the catalogue: {"stories":[Story...], "categories":{"Comedy":[id...]}}.
		/// </summary>
		public const string ASSET_NAME = "StoryList";

		[JsonProperty]
		private List<Story> stories;

		/// <summary>
		/// Story ids listed under each category, in display order. MyStories is not listed: it
		/// holds the stories the reader has begun.
		/// </summary>
		[JsonProperty]
		private Dictionary<HubCategories, List<long>> categories;

		/// <summary>
		/// Reads the catalogue from the content each time, so a newer story manifest is picked up.
		/// </summary>
		public static StoryList Get()
		{
			TextAsset catalogue = GlobalState.Get<IAssetService>().LoadAsset<TextAsset>(ASSET_NAME);
			return JsonConvert.DeserializeObject<StoryList>(catalogue.text);
		}

		/// <summary>
		/// Null when no story has this id.
		/// </summary>
		public Story this[long id]
		{
			get { return stories.FirstOrDefault(story => story.id == id); }
		}

		/// <summary>
		/// A category missing from the catalogue throws.
		/// </summary>
		public IEnumerable<Story> this[HubCategories category]
		{
			get
			{
				if (category == HubCategories.MyStories)
				{
					return stories.Where(story => story.InProgress);
				}

				return categories[category].Select(id => this[id]);
			}
		}
	}
}
