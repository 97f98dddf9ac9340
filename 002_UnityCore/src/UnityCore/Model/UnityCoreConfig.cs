/*
 * A ScriptableObject asset holding app settings in serializable nested sections for store
 * products, asset download, timers, Facebook, app rating, admin gift and notifications. Static Get
 * reads the config held by the global IConfigService, so it works only after that service is
 * registered. PlacementConfig.IsValid joins an exact type match with a random roll.
 */
using System;
using System.Collections.Generic;
using storekit.api;
using UnityCore.Service;
using UnityEngine;

namespace UnityCore.Model
{
    public class UnityCoreConfig : ScriptableObject
    {
        public bool development;
        public StoreConfig stores;
        public AssetConfig asset;
        public TimerConfig timers;
        public FacebookConfig facebook;
        public AppRatingConfig appRating;
        public AdminGiftConfig adminGift;
        public NotificationsConfig notifications;

        public static T Get<T>() where T : UnityCoreConfig
        {
            // The as cast yields null, not an exception, when the stored config is not a T, for
            // example when asking for a subclass the loaded asset is not.
            return GlobalState.Get<IConfigService>().Config as T;
        }

        public static UnityCoreConfig Get()
        {
            return Get<UnityCoreConfig>();
        }

        [Serializable]
        public class StoreConfig
        {
            public bool fakePurchasesOnDebugBuild;
            public StoreEntry[] entries;

            [Serializable]
            public struct BundledItem
            {
                public string type;
                public int quantity;
            }

            [Serializable]
            public struct StoreEntry
            {
                public string storeName;
                public string entryPrefix;
                public string entryPostfix;
                public StoreItem[] skus;
            }

            [Serializable]
            public struct StoreItem
            {
                public StorekitProductType productType;
                public int quantity;
                public string type;
                public string sku;
                public string costText;
                public string assetName;
                public string bundleID;
                public List<string> tags;
                public BundledItem[] bundledItems;
            }
        }

        [Serializable]
        public class AssetConfig
        {
            public string contentDownloadURL;
        }

        [Serializable]
        public class TimerConfig
        {
            public float minimumLoadScreenTime;
        }

        [Serializable]
        public class FacebookConfig
        {
            public int connectionRewardQuantity;
            public string connectionRewardType;
            public string[] readPermissions;
            public string[] publishPermissions;
            public string[] userAnalyticsData;
        }

        [Serializable]
        public class AdminGiftConfig
        {
            public Sprite profilePicture;
            /// <summary>
            /// Default display name, used unless the serialized asset sets another.
            /// </summary>
            public string name = "Game Studio";
        }

        [Serializable]
        public class NotificationsConfig
        {
            public int minutesBetweenLocalNotifications;
            public string queueStartTime;
            public string queueEndTime;
            public List<string> localNotifications;
        }

        [Serializable]
        public class AppRatingConfig
        {
            public int requestCooldownDays;
            public long minimumHardCurrencySpent;
            public long minimumSoftCurrencySpent;
            public PlacementConfig[] placements;
        }

        [Serializable]
        public class PlacementConfig
        {
            public int type;
            /// <summary>
            /// Chance used by IsValid: 0 or less never passes, and values above 1 always pass on a
            /// type match.
            /// </summary>
            public float percentage;

            public bool IsValid(int id)
            {
                // A non-matching id short-circuits, so no random number is drawn. Example: type 2
                // and percentage 0.25 pass for id 2 about one call in four.
                return id == type && UnityEngine.Random.Range(0f, 1f) < percentage;
            }
        }
    }
}
