/*
 * Inspector-configured component that loads or unloads a list of asset bundles through
 * IAssetService. It can load the bundles from Awake and release them from OnDestroy, and each
 * bundle can be loaded either synchronously or asynchronously. Loading waits until global state is
 * ready.
 */
namespace UnityCore.Service.Asset
{
    using System;
    using UnityEngine;
    using UnityEngine.Assertions;

    public sealed class AssetBundleLoader : UnityCoreBehaviour
    {
        [SerializeField]
        private bool loadOnAwake;

        [SerializeField]
        private bool unloadOnDestroy;

        [SerializeField]
        private bool loadAsynchronously;

        [SerializeField]
        private string[] bundles;

        public void LoadBundles()
        {
            // The work is deferred until global state is ready, so calling this early, for example
            // from Awake, still reaches the asset service.
            this.WhenGlobalStateIsReady(delegate()
            {
                IAssetService assetService = GlobalState.Get<IAssetService>();
                // The load mode is chosen once per call, and every bundle in the list is then
                // loaded the same way.
                Action<string> loader = this.loadAsynchronously ? (Action<string>)assetService.LoadBundleAsync : assetService.LoadBundle;

                foreach(var bundle in this.bundles)
                {
                    loader(bundle);
                }
            });
        }

        public void UnloadBundles()
        {
            // Unloading does not wait for global state and reads the service at once, unlike
            // LoadBundles.
            IAssetService assetService = GlobalState.Get<IAssetService>();

            foreach(var bundle in this.bundles)
            {
                assetService.UnloadBundle(bundle);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if(this.unloadOnDestroy)
            {
                this.UnloadBundles();
            }
        }

        private void Awake()
        {
            if(this.loadOnAwake)
            {
                this.LoadBundles();
            }
        }
    }
}
