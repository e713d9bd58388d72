namespace RalnoVan.DraneTo.Shared
{
	/// <summary>
	/// The fixed tables of the packed-data format (DEFLATE's) and the building of its Huffman decoders
	/// </summary>
	internal static class HuffmanTables
	{
		/// <summary>
		/// Indexed by the length symbol minus 257 (symbols 257-285). The length is the base plus
		/// the extra-bits value: symbol 266 has base 13 and 1 extra bit, so it gives 13 or 14.
		/// </summary>
		private static readonly int[] LengthBase = { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };

		private static readonly int[] LengthExtraBits = { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };

		public static readonly int[] DistanceBase = { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };

		public static readonly int[] DistanceExtraBits = { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13 };

		/// <summary>
		/// DEFLATE's order for the code-length code lengths in a dynamic block header.
		/// </summary>
		public static readonly int[] CodeLengthOrder = { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

		public static readonly HuffmanDecoder FixedDecoder = CreateFixedDecoder();

		public static void GetLengthBase(int symbol, out int baseLength, out int extraBits)
		{
			// The symbol must be in 257-285, or the index falls outside the tables.
			baseLength = LengthBase[symbol - 257];
			extraBits = LengthExtraBits[symbol - 257];
		}

		public static HuffmanDecoder CreateDecoder(ZipEntry[] literalCodes, ZipEntry[] distanceCodes)
		{
			return new HuffmanDecoder(BuildTree(literalCodes), BuildTree(distanceCodes));
		}

		/// <summary>
		/// Gives each symbol of the given code lengths its canonical code
		/// </summary>
		public static ZipEntry[] CreateCodes(int[] lengths)
		{
			ZipEntry[] codes = new ZipEntry[lengths.Length];
			for (int i = 0; i < lengths.Length; i++)
			{
				codes[i].Length = lengths[i];
			}
			AssignCodes(codes);
			return codes;
		}

		/// <summary>
		/// Assigns canonical codes to entries whose lengths are set: shorter codes first, then by symbol
		/// </summary>
		public static void AssignCodes(ZipEntry[] codes)
		{
			// Lengths must be 0-15, because a larger one indexes past this array.
			int[] lengthCount = new int[16];
			foreach (ZipEntry entry in codes)
			{
				lengthCount[entry.Length]++;
			}
			// Unused symbols must not take up codes.
			lengthCount[0] = 0;
			int[] nextCode = new int[16];
			int code = 0;
			for (int bits = 1; bits < 16; bits++)
			{
				// With lengths {2,1,3,3}, the first codes are 0, 2 and 6 for 1, 2 and 3 bits, so
				// the symbols get 10, 0, 110 and 111.
				code = (code + lengthCount[bits - 1]) << 1;
				nextCode[bits] = code;
			}
			for (int i = 0; i < codes.Length; i++)
			{
				if (codes[i].Length > 0)
				{
					codes[i].Code = nextCode[codes[i].Length]++;
				}
			}
		}

		/// <summary>
		/// Builds the decoding tree of the codes; the first bit read is the code's highest bit
		/// </summary>
		public static HuffmanNode BuildTree(ZipEntry[] codes)
		{
			HuffmanNode root = new HuffmanNode();
			for (int symbol = 0; symbol < codes.Length; symbol++)
			{
				HuffmanNode node = root;
				for (int bit = codes[symbol].Length - 1; bit >= 0; bit--)
				{
					if (((codes[symbol].Code >> bit) & 1) == 1)
					{
						node = node.One ?? (node.One = new HuffmanNode());
					}
					else
					{
						node = node.Zero ?? (node.Zero = new HuffmanNode());
					}
				}
				// Zero-length symbols stay off the tree, so the root never becomes a leaf.
				if (codes[symbol].Length > 0)
				{
					node.Symbol = symbol;
				}
			}
			return root;
		}

		private static HuffmanDecoder CreateFixedDecoder()
		{
			int[] literalLengths = new int[288];
			for (int i = 0; i < 288; i++)
			{
				// DEFLATE's fixed lengths are: 0-143 take 8 bits, 144-255 take 9, 256-279 take 7,
				// and 280-287 take 8.
				literalLengths[i] = i < 144 ? 8 : i < 256 ? 9 : i < 280 ? 7 : 8;
			}
			int[] distanceLengths = new int[30];
			for (int i = 0; i < 30; i++)
			{
				distanceLengths[i] = 5;
			}
			return CreateDecoder(CreateCodes(literalLengths), CreateCodes(distanceLengths));
		}
	}
}
