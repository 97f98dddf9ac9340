/*
 * Drives the splash screen: once global state is ready it tests the network, and when online
 * refreshes the story manifest before moving on. The cached manifest in persistent data is kept
 * unless it is missing or older than the config's content version; otherwise a versioned manifest
 * is downloaded and cached. Any manifest obtained is added to the asset service's aggregator,
 * which is rebuilt. Every path ends in SetupScene, which starts the hub transition, and Play
 * allows that transition to proceed.
 */
using UnityEngine;
using UnityCore;
using UnityCore.Service.Scene;
using UnityCore.Service.Scene.Loading;
using UnityCore.Service.Asset;
using StoryCore.Service.Asset;
using System.IO;
using StoryCore.Model;
using Newtonsoft.Json;
using UnityCore.Model;
using UnityCore.Utilities;
using System.Collections;

namespace StoryCore.Component.UI
{
	// ------------------------------------------------------------------------
	/// SceneLoadNotifier for the splash screen
	// ------------------------------------------------------------------------
	public class SplashSceneLoader : SceneLoadNotifier
	{
		/// <summary>
		/// {0} takes the content version, so version 12 gives StoryManifest-12.json.
		/// </summary>
		private const string STORY_MANIFEST = "StoryManifest-{0}.json";

		public virtual void SetupScene()
		{
			GlobalState.Get<ISceneService>().TransitionToScene(Constants.Scenes.HUB, false);
		}

		public void Play()
		{
			GlobalState.Get<ISceneService>().AllowTransition();
		}

		#region SceneLoadNotifier
		protected override void Start()
		{
			base.Start();

			WhenGlobalStateIsReady(() => {
				UnityCore.Utilities.Network.TestConnection(OnConnectionTested);
			});
		}
		#endregion

		private void OnConnectionTested(string error)
		{
			if (string.IsNullOrEmpty(error))
			{
				StartCoroutine(DownloadStoryManifest());
			}
			else
			{
				// Offline, the manifest step is skipped and the hub transition starts directly.
				SetupScene();
			}
		}

		private IEnumerator DownloadStoryManifest()
		{
			AssetManifest localManifest = null;
			string localPath = Path.Combine(Application.persistentDataPath, "StoryManifest.json");
			long contentVersion = SCGameConfig.Get().content.version;
			if (File.Exists(localPath))
			{
				localManifest = JsonConvert.DeserializeObject<AssetManifest>(File.ReadAllText(localPath));
			}

			// Cached version 3 with config version 4 triggers a download; cached version 4 is
			// kept.
			if (localManifest == null || localManifest.Version < contentVersion)
			{
				string filename = string.Format(STORY_MANIFEST, contentVersion);
				WWW www = new WWW(SCAssetBundlePathBuilder.GetURLFromFile(filename));
				yield return www;

				// Only a successful download overwrites the cache; on error the older local
				// manifest, if any, is still used.
				if (string.IsNullOrEmpty(www.error))
				{
					File.WriteAllText(localPath, www.text);
					localManifest = JsonConvert.DeserializeObject<AssetManifest>(www.text);
				}
				www.Dispose();
			}

			if (localManifest != null)
			{
				var manifestAggregator = GlobalState.Get<IAssetService>().Aggregator;
				manifestAggregator.Add(localManifest);
				manifestAggregator.Rebuild();
			}
			else
			{
				GlobalState.GetLogger(GetType()).Error("Download Failed: StoryManifest is null");
			}

			// Reached whether or not a manifest was found, so the splash always moves toward the
			// hub.
			SetupScene();
		}
	}
}
