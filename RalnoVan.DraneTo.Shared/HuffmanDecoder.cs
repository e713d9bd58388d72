namespace RalnoVan.DraneTo.Shared
{
	/// <summary>
	/// The literal/length and distance trees of one compressed block
	/// </summary>
	internal sealed class HuffmanDecoder
	{
		public HuffmanNode LiteralTree;

		public HuffmanNode DistanceTree;

		/// <summary>
		/// Both trees are kept by reference. The static FixedDecoder is a single shared instance.
		/// </summary>
		public HuffmanDecoder(HuffmanNode literalTree, HuffmanNode distanceTree)
		{
			LiteralTree = literalTree;
			DistanceTree = distanceTree;
		}
	}
}
