// Stand-in for the Unity engine: assets read from files. Resources reads the folder the host sets
// (Engine.ResourcesPath); an asset bundle file is a zip of such files. Text files (.json, .txt, .bytes...)
// become TextAssets named after the file; images become blank Sprite/Texture2D placeholders; sound files
// become silent AudioClips. AudioSource records what it plays and makes no sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }

        internal TextAsset(byte[] bytes) { data = bytes; }

        public byte[] bytes { get { return data; } }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString() { return text; }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    public sealed class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored; Unity's sprite keeps them.
            return new Sprite { texture = texture };
        }
    }

    public sealed class AudioClip : Object
    {
        private AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Only the name is kept; Unity's clip takes its length, channels and frequency from
            // these arguments.
            return new AudioClip { name = name };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop here, since no sound ends; in Unity it turns false when
        /// a non-looping clip finishes.
        /// </summary>
        public void Play() { isPlaying = clip != null; if (isPlaying) Engine.PlayedSounds.Add(clip.name); }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Does nothing and records nothing in this stub; Unity plays the clip once over whatever
        /// is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;

        public Object asset { get { return loaded; } }
    }

    public sealed class AssetBundleRequest : ResourceRequest { }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle bundle;

        public AssetBundle assetBundle { get { return bundle; } }
    }

    public sealed class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>Loads the file at path (without extension) under Engine.ResourcesPath.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(Engine.ResourcesPath) || !Directory.Exists(Engine.ResourcesPath)) return null;
            string wanted = path.Replace('\\', '/').TrimStart('/');
            foreach (string file in Directory.GetFiles(Engine.ResourcesPath, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string relative = Path.GetRelativePath(Engine.ResourcesPath, file).Replace('\\', '/');
                if (relative.EndsWith(".meta") || !string.Equals(StripExtension(relative), wanted, StringComparison.OrdinalIgnoreCase)) continue;
                string key = relative + "|" + systemTypeInstance.FullName;
                Object asset;
                if (cache.TryGetValue(key, out asset) && asset) return asset;
                string f = file;
                asset = AssetFiles.Make(Path.GetFileName(file), () => File.ReadAllBytes(f), systemTypeInstance);
                if (asset == null) continue;
                cache[key] = asset;
                return asset;
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded before the request is returned; Unity loads it over later
            // frames.
            ResourceRequest request = new ResourceRequest { loaded = Load(path, type) };
            request.Complete();
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        internal static void Reset() { cache.Clear(); }

        private static string StripExtension(string path)
        {
            string ext = Path.GetExtension(path);
            return ext.Length == 0 ? path : path.Substring(0, path.Length - ext.Length);
        }
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> entries;
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        private AssetBundle(Dictionary<string, byte[]> entries) { this.entries = entries; }

        /// <summary>Reads a zip file of assets; null (with an error logged) if it is missing or not a zip.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            try
            {
                Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
                using (ZipArchive zip = ZipFile.OpenRead(path))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (entry.FullName.EndsWith("/")) continue;
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (Stream s = entry.Open()) s.CopyTo(ms);
                            entries[entry.FullName.Replace('\\', '/')] = ms.ToArray();
                        }
                    }
                }
                return new AssetBundle(entries) { name = Path.GetFileName(path) };
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to open archive file: " + path + " (" + e.Message + ")");
                return null;
            }
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest { bundle = LoadFromFile(path) };
            request.Complete();
            return request;
        }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        /// <summary>Finds an entry by its full path, or by its file name with or without extension (case ignored).</summary>
        public Object LoadAsset(string name, Type type)
        {
            foreach (KeyValuePair<string, byte[]> entry in entries)
            {
                string file = Path.GetFileName(entry.Key);
                bool match = string.Equals(entry.Key, name, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(file, name, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase);
                if (!match) continue;
                string key = entry.Key + "|" + type.FullName;
                Object asset;
                if (loaded.TryGetValue(key, out asset) && asset) return asset;
                byte[] bytes = entry.Value;
                asset = AssetFiles.Make(file, () => bytes, type);
                if (asset == null) continue;
                loaded[key] = asset;
                return asset;
            }
            return null;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest { loaded = LoadAsset(name, type) };
            request.Complete();
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object asset in loaded.Values) Engine.DestroyNow(asset);
            loaded.Clear();
            Engine.DestroyNow(this);
        }
    }

    /// <summary>Turns a file into the asset Unity would have imported it as.</summary>
    internal static class AssetFiles
    {
        private static readonly string[] TextExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".md", ".ink" };
        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".tga", ".psd" };
        private static readonly string[] AudioExtensions = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

        public static Object Make(string fileName, Func<byte[]> read, Type type)
        {
            string ext = Path.GetExtension(fileName).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(fileName);
            Object asset = null;
            // Images become 1 by 1 blank placeholders and sounds zero-length clips whatever the
            // file holds; Unity imports the real pixels, size and samples.
            if (TextExtensions.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset)))
                asset = new TextAsset(read());
            else if (ImageExtensions.Contains(ext) && type.IsAssignableFrom(typeof(Sprite)))
                asset = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            else if (ImageExtensions.Contains(ext) && type.IsAssignableFrom(typeof(Texture2D)))
                asset = new Texture2D(1, 1);
            else if (AudioExtensions.Contains(ext) && type.IsAssignableFrom(typeof(AudioClip)))
                asset = AudioClip.Create(name, 0, 1, 44100, false);
            if (asset != null) asset.name = name;
            return asset;
        }
    }
}
