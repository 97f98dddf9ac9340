/*
 * Chooses whether a compression stream decompresses (value 0) or compresses (value 1).
 */
namespace Unity.IO.Compression
{
	public enum CompressionMode
	{
		Decompress,
		Compress
	}
}
