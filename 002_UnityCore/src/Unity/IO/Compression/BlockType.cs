/*
 * Kinds of compressed block: uncompressed, static or dynamic, with implicit values 0, 1 and 2.
 */
namespace Unity.IO.Compression
{
	internal enum BlockType
	{
		Uncompressed,
		Static,
		Dynamic
	}
}
