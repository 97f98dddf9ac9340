// Stand-in for the game's content server (its CDN): a small HTTP server on 127.0.0.1 that serves the story
// content in a folder (story manifest, catalogue, asset bundles) and answers the connectivity probe.
// Point the config's asset.contentDownloadURL at BaseUrl, and HTTP_PROXY at BaseUrl too: the probe's fixed
// address then arrives here as a proxy-form request. Nothing is ever forwarded to another address.
// The folder (Content/ beside this file by default) holds StoryManifest-<content version>.json and one folder
// per asset bundle under bundles/; after changing a bundle folder, put its new hash (BundleNames) in the manifest.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Server
{
    public sealed class ContentServer : IDisposable
    {
        /// <summary>The sample content: stubs/Server/Content in the source tree this was built from.</summary>
        public static readonly string DefaultFolder = Path.Combine(SourceFolder(), "Content");

        const string PROBE_PATH = "/crossdomain.xml";
        const string PROBE_BODY = "<?xml version=\"1.0\"?><cross-domain-policy><allow-access-from domain=\"*\"/></cross-domain-policy>";

        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly string folder;
        // Each folder under bundles/ is served as an asset bundle (a zip of its files, ink sources left out)
        // under the name "<folder>_<md5 of the zip>", the name the story manifest gives it.
        readonly Dictionary<string, byte[]> bundles = new Dictionary<string, byte[]>();

        public ContentServer(string folder = null)
        {
            this.folder = Path.GetFullPath(folder ?? DefaultFolder);
            string bundleFolder = Path.Combine(this.folder, "bundles");
            foreach (string dir in Directory.Exists(bundleFolder) ? Directory.GetDirectories(bundleFolder) : new string[0])
            {
                byte[] zip = Zip(dir);
                bundles[Path.GetFileName(dir) + "_" + Convert.ToHexString(MD5.HashData(zip)).ToLowerInvariant()] = zip;
            }
            listener.Start();
            BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(AcceptLoop);
        }

        /// <summary>http://127.0.0.1:port, for asset.contentDownloadURL and for HTTP_PROXY.</summary>
        public string BaseUrl { get; }

        /// <summary>While false, as when the device's network is off, every connection is closed unanswered.</summary>
        public bool Online { get; set; } = true;

        /// <summary>The served bundle file names ("name_hash"), as the story manifest must list them.</summary>
        public IEnumerable<string> BundleNames => bundles.Keys;

        public void Dispose()
        {
            listener.Stop();
        }

        static string SourceFolder([CallerFilePath] string file = null)
        {
            return Path.GetDirectoryName(file);
        }

        /// <summary>Stored entries with a fixed date in name order, so the same files always give the same hash.</summary>
        static byte[] Zip(string dir)
        {
            var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                foreach (string file in Directory.GetFiles(dir).Where(f => !f.EndsWith(".ink")).OrderBy(f => f, StringComparer.Ordinal))
                {
                    ZipArchiveEntry entry = zip.CreateEntry(Path.GetFileName(file), CompressionLevel.NoCompression);
                    entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
                    using (Stream output = entry.Open())
                    {
                        output.Write(File.ReadAllBytes(file));
                    }
                }
            }
            return stream.ToArray();
        }

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                if (!Online)
                {
                    return;
                }
                try
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }

                    // Origin form "/path?query" or proxy form "http://host/path?query"; either way only the path counts.
                    string target = request.Length > 1 ? request[1] : "/";
                    string path = Uri.TryCreate(target, UriKind.Absolute, out Uri uri) ? uri.AbsolutePath : target.Split('?')[0];
                    byte[] body = request[0] == "GET" ? Find(Uri.UnescapeDataString(path)) : null;

                    string head = body != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found";
                    body = body ?? Encoding.ASCII.GetBytes("not found");
                    stream.Write(Encoding.ASCII.GetBytes(head + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
                    stream.Write(body);
                }
                catch (IOException) { }
            }
        }

        /// <summary>
        /// The probe path gets the small policy file; anything else is looked up by its last path segment (the game
        /// puts v{version}/{platform}/ before bundle names), as a bundle or a file at the top of the folder.
        /// </summary>
        byte[] Find(string path)
        {
            if (path == PROBE_PATH)
            {
                return Encoding.ASCII.GetBytes(PROBE_BODY);
            }
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (bundles.TryGetValue(name, out byte[] zip))
            {
                return zip;
            }
            string file = Path.Combine(folder, name);
            return name.Length > 0 && !name.StartsWith(".") && File.Exists(file) ? File.ReadAllBytes(file) : null;
        }
    }
}
