using System;
using StoryCore.Enums;
using UnityCore.Model;
using UnityEngine;

namespace StoryCore.Model
{
	/// <summary>
	/// Settings asset of a StoryCore game: balances, premium costs, tolls, stage, content and video
	/// ads, on top of the UnityCore settings.
	/// </summary>
	public class SCGameConfig : UnityCoreConfig
	{
		public PurchasablesConfig purchasables;
		public GemsConfig gems;
		public TollboothConfig tollbooth;
		public StageConfig stage;
		public ContentConfig content;
		public VideoAdsConfig videoAds;

		/// <summary>
		/// new hides UnityCoreConfig.Get so callers receive the typed StoryCore config.
		/// </summary>
		public static new SCGameConfig Get()
		{
			return Get<SCGameConfig>();
		}

		[Serializable]
		public class PurchasablesConfig
		{
			public long initialGems;
			public long initialTickets;
			/// <summary>
			/// Regeneration stops once the balance reaches the softcap; ticketsPerRegen are added
			/// every secondsPerRegen.
			/// </summary>
			public long ticketSoftcap;
			public long secondsPerRegen;
			public long ticketsPerRegen;
		}

		[Serializable]
		public class GemsConfig
		{
			/// <summary>
			/// One cost per premium choice type; choices of a type not listed cost defaultCost.
			/// </summary>
			public GemCost[] costs;
			public long defaultCost;

			[Serializable]
			public class GemCost
			{
				public PremiumChoiceTypes type;
				public long cost;
			}
		}

		[Serializable]
		public class TollboothConfig
		{
			/// <summary>
			/// Exactly one toll per tier.
			/// </summary>
			public Toll[] tolls;

			[Serializable]
			public class Toll
			{
				public TollboothTiers tier;
				public long ticketCost;
				public long gemCost;
			}
		}

		[Serializable]
		public class StageConfig
		{
			/// <summary>
			/// Deletes the saved chapter each time it starts, so every read begins from scratch.
			/// </summary>
			public bool forceDeleteSavedData;
			public ChoicesConfig choices;

			[Serializable]
			public class ChoicesConfig
			{
				public Color premiumButtonColor;
				public Color defaultButtonColor;
			}
		}

		[Serializable]
		public class ContentConfig
		{
			/// <summary>
			/// Names the story manifest to download, e.g. 3 gives "StoryManifest-3.json".
			/// </summary>
			public long version;
		}

		[Serializable]
		public class VideoAdsConfig
		{
			/// <summary>
			/// Seconds before the video ad popup offers to skip.
			/// </summary>
			public float timeoutDuration;
			public PlacementConfig[] placements;
		}
	}
}
