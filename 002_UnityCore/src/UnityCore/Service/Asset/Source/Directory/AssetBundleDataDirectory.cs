using System.IO;
using System.Text.RegularExpressions;

namespace UnityCore.Service.Asset.Source.Directory
{
	public sealed class AssetBundleDataDirectory : AssetBundleDirectory
	{
		/// <summary>
		/// Matches "&lt;name&gt;_&lt;hash&gt;" where the hash is 32 characters of digits or
		/// lowercase letters, e.g. "ui_0123456789abcdef0123456789abcdef" gives the name "ui". Files
		/// that do not match are ignored.
		/// </summary>
		readonly Regex nameMatch = new Regex(@"^(.+)_([0-9a-z]{32})$");

		public AssetBundleDataDirectory(string path) : base(path)
		{
			if (!System.IO.Directory.Exists(BasePath))
			{
				System.IO.Directory.CreateDirectory(BasePath);
			}
			Refresh();
		}

		public override void Delete(string bundleName)
		{
			var path = GetPath(bundleName);
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}


		public override void Refresh()
		{
			// Rebuilt from disk each time, so files removed outside this class drop out of the
			// map.
			bundles.Clear();
			AddTrackedBundles(BasePath, string.Empty);
		}

		/// <summary>
		/// Searches the specified path for asset bundles that have been
		/// previously downloaded.
		/// </summary>
		/// <param name="path">Path.</param>
		private void AddTrackedBundles(string path, string relative)
		{
			foreach (var file in System.IO.Directory.GetFiles(path))
			{
				var matches = nameMatch.Matches(new System.IO.FileInfo(file).Name);
				if ((matches != null) && (matches.Count > 0))
				{
					var bundleName = relative + matches[0].Groups[1].Value;
					// The same bundle name may show up with two hashes, for example after a failed
					// delete leaves an older copy behind; the last file found is tracked.
					bundles[bundleName] = matches[0].Groups[2].Value;
				}
			}

			foreach (var directory in System.IO.Directory.GetDirectories(path))
			{
				// Bundles in subfolders are keyed by their relative path, e.g. "ui/icons".
				AddTrackedBundles(directory, string.Format("{0}{1}/", relative, new System.IO.DirectoryInfo(directory).Name));
			}
		}
	} // class AssetBundleDataDirectory
} // namespace UnityCore.Service.Asset.Source.Directory
