namespace UnityCore.Service.Asset.Operation
{
    using System;
    using System.IO;
    using UnityEngine;
    using UnityCore.Utilities;
    using UnityCore.Event;
    using UnityCore.Service.Event;

    /// <summary>
    /// Downloads a bundle from a URL with WWW and writes the bytes to a local path. The download is
    /// canceled if progress stalls. On completion it logs the result, dispatches an
    /// AssetBundleDownloadEvent with Success or Fail, disposes the request, and always invokes the
    /// callback. Canceling, whether from a stall or an error, also cancels every follow-up
    /// operation.
    /// </summary>
    public sealed class DownloadAssetBundleOperation : BaseAssetOperation
    {
        /// <summary>
        /// Maximum number of seconds without a change in download progress before the download is
        /// canceled.
        /// </summary>
        private const int SECONDS_SINCE_NO_DATA = 2;

        private readonly string bundlePath;
        private readonly gs.log.Logger logger;

        private Action<DownloadAssetBundleOperation> callback;

        /// <summary>
        /// Unix time in seconds of the last observed progress change. It is the reference point for
        /// stall detection.
        /// </summary>
        private long lastProgressTimeStamp;
        private float lastProgress;
        private string bundleURL;
        private WWW download;

        public DownloadAssetBundleOperation(string url, string path, Action<DownloadAssetBundleOperation> callback)
        {
            this.bundleURL = url;
            this.bundlePath = path;
            this.callback = callback;
            this.logger = GlobalState.GetLogger(this.GetType());
        }

        public bool Successful { get; private set; }

        protected override void BeginOperation()
        {
            this.download = new WWW(this.bundleURL);
            this.lastProgress = 0F;
            this.lastProgressTimeStamp = UnityCore.Utilities.DateTime.GetUnixTime();
        }

        protected override bool UpdateOperation()
        {
            // Time is read in whole seconds. For example, a last change at 100 and a reading at
            // 103 gives 3 > 2, so the download is canceled. A reading at 102 gives 2, which does
            // not cancel.
            long time = UnityCore.Utilities.DateTime.GetUnixTime();

            if(!Mathf.Approximately(this.download.progress, this.lastProgress))
            {
                this.lastProgressTimeStamp = time;
            }
            else if(time - this.lastProgressTimeStamp > SECONDS_SINCE_NO_DATA)
            {
                // Canceling makes the base Update return false, so the handler completes this
                // operation on the same pass.
                this.Cancel();
            }

            this.lastProgress = this.download.progress;

            return !this.download.isDone;
        }

        protected override void CompleteOperation()
        {
            if(this.Canceled)
            {
                this.logger.Info("Canceled download of {0}", this.bundleURL);
            }
            else if(string.IsNullOrEmpty(this.download.error))
            {
                this.logger.Info("Completed download of {0}", this.bundleURL);

                string directoryPath = new FileInfo(this.bundlePath).DirectoryName;

                if(!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                try
                {
                    // A file left by an earlier partial download is overwritten; the download
                    // counts as successful only once the file is written.
                    using(FileStream stream = File.Open(this.bundlePath, FileMode.Create, FileAccess.Write, FileShare.Write))
                    {
                        // Only bytesDownloaded bytes are written from the downloaded buffer.
                        stream.Write(this.download.bytes, 0, this.download.bytesDownloaded);
                    }

                    // Successful stays false if the write throws an IOException. The failure is
                    // then reported as Fail without any log entry.
                    this.Successful = true;
                }
                catch(IOException) { }
            }
            else
            {
                this.logger.Error(string.Format("Download error: {0}, {1}", this.download.error, this.bundleURL));
                // Canceling on error also cancels the follow-up operations, so they never run.
                this.Cancel();
            }

            AssetBundleDownloadResult result = this.Successful ? AssetBundleDownloadResult.Success : AssetBundleDownloadResult.Fail;
            GlobalState.Get<IEventService>().Dispatch(new AssetBundleDownloadEvent(result));

            // A download canceled before it started has nothing to dispose.
            if(this.download != null)
            {
                this.download.Dispose();
                this.download = null;
            }

            // The callback runs on every outcome. It checks Successful to tell success from
            // failure.
            this.callback(this);
        }
    }
}
