namespace RalnoVan.DraneTo.Shared
{
	/// <summary>
	/// A node of a Huffman decoding tree: a leaf holds a symbol, an inner node its two branches
	/// </summary>
	internal sealed class HuffmanNode
	{
		public HuffmanNode Zero;

		public HuffmanNode One;

		/// <summary>
		/// -1 marks an inner node, and any symbol from 0 upward makes the node a leaf.
		/// </summary>
		public int Symbol = -1;

		public bool IsLeaf
		{
			get { return Symbol >= 0; }
		}
	}
}
