/*
 * Pairs a Huffman code with its bit length, used when building decoding trees.
 */
namespace RalnoVan.DraneTo.Shared
{
	internal struct ZipEntry
	{
		public int Code;

		public int Length;
	}
}
