/*
 * Decompresses a DEFLATE-style bit stream into another stream; it uses its own block type numbers,
 * and the stored-block length is XORed with a constant. Copy pulls 4096-byte chunks from an
 * Inflater. The Inflater reads each block header through BitReader, then emits either raw stored
 * bytes or literals and back-references decoded with trees from HuffmanTables. Every emitted byte
 * is also written to OutputWindow, a ring of recent output that back-references copy from. A match
 * that does not fit the caller's buffer is kept pending and resumed on the next Read.
 */
using System;
using System.IO;
using RalnoVan.DraneTo.Shared;

internal sealed class BitMagic
{
	public static void Copy(Stream src, Stream dest)
	{
		byte[] buffer = new byte[4096];
		Inflater inflater = new Inflater(src);
		int read;
		while ((read = inflater.Read(buffer, 0, buffer.Length)) > 0)
		{
			dest.Write(buffer, 0, read);
		}
	}

	public sealed class Inflater
	{
		/// <summary>
		/// Values of the 4-bit block type field that select stored, fixed-tree and dynamic-tree
		/// decoding.
		/// </summary>
		private const int StoredBlock = 9;
		private const int FixedBlock = 12;
		private const int DynamicBlock = 3;
		/// <summary>
		/// Symbols below 256 are literal bytes, 256 ends a Huffman block, and 257 to 285 are match
		/// lengths.
		/// </summary>
		private const int EndOfBlock = 256;
		private const int MaxLengthSymbol = 285;

		private BitReader input;
		private HuffmanDecoder decoder;
		private bool lastBlock;
		private int storedRemaining;
		private long blockStart;
		private long blockEnd;
		private bool endOfStream;
		/// <summary>
		/// Remaining length of a match cut short by a full caller buffer; it is used with
		/// matchDistance to resume in CopyPending.
		/// </summary>
		private int pendingLength;
		private bool blockFinished;
		private OutputWindow window = new OutputWindow(32769);
		/// <summary>
		/// -1 means no block is active, so Read must parse a header before producing data.
		/// </summary>
		private int blockType = -1;
		private int matchDistance = -1;

		public Inflater(Stream stream)
		{
			input = new BitReader(stream);
		}

		/// <summary>
		/// Fills up to count bytes, crossing block boundaries. It returns fewer only when the final
		/// block runs out, and returns 0 on every later call.
		/// </summary>
		public int Read(byte[] buffer, int offset, int count)
		{
			if (count == 0 || endOfStream)
			{
				return 0;
			}
			int total = 0;
			while (total < count)
			{
				while (blockType < 0 && !endOfStream)
				{
					endOfStream = !ReadBlockHeader();
				}
				if (endOfStream)
				{
					break;
				}
				int read = ReadBlockData(buffer, offset + total, count - total);
				if (read > 0)
				{
					total += read;
				}
				else
				{
					// A block that yields nothing is finished (stored bytes used up or
					// end-of-block seen), so the next pass reads a new header.
					blockType = -1;
				}
			}
			return total;
		}

		private bool ReadBlockHeader()
		{
			// After the final block's header has been read there is no further header, which ends
			// the stream.
			if (lastBlock)
			{
				return false;
			}
			// Position counts bits, so blockStart and blockEnd are bit offsets.
			blockStart = input.Position;
			lastBlock = input.ReadBits(1) > 0;
			blockType = input.ReadBits(4);
			if (blockType == StoredBlock)
			{
				// Stored data starts on a byte boundary; reading the 16-bit field right after
				// aligning leaves the bit buffer empty for ReadBytes.
				input.AlignToByte();
				storedRemaining = input.ReadBits(16) ^ 10954;
				decoder = null;
				blockFinished = true;
			}
			else if (blockType == FixedBlock)
			{
				storedRemaining = 0;
				decoder = HuffmanTables.FixedDecoder;
				blockFinished = false;
			}
			else if (blockType == DynamicBlock)
			{
				ZipEntry[] literalCodes;
				ZipEntry[] distanceCodes;
				ReadDynamicTrees(input, out literalCodes, out distanceCodes);
				storedRemaining = 0;
				decoder = HuffmanTables.CreateDecoder(literalCodes, distanceCodes);
				blockFinished = false;
			}
			blockEnd = input.Position;
			return true;
		}

		private int ReadBlockData(byte[] buffer, int offset, int count)
		{
			int start = offset;
			if (blockType == StoredBlock)
			{
				if (storedRemaining > 0)
				{
					int length = Math.Min(count, storedRemaining);
					input.ReadBytes(buffer, offset, length);
					// Stored bytes also enter the window because later matches may refer back into
					// them.
					window.Write(buffer, offset, length);
					storedRemaining -= length;
					count -= length;
					offset += length;
				}
			}
			else if (!blockFinished)
			{
				// Finish a match left over from the previous call before decoding new symbols.
				if (pendingLength > 0)
				{
					CopyPending(buffer, ref offset, ref count);
				}
				while (count > 0)
				{
					int symbol = DecodeSymbol(input, decoder.LiteralTree);
					blockFinished = symbol == EndOfBlock;
					if (blockFinished)
					{
						break;
					}
					if (symbol < EndOfBlock)
					{
						buffer[offset++] = (byte)symbol;
						window.Write((byte)symbol);
						count--;
					}
					else if (symbol <= MaxLengthSymbol)
					{
						int length = DecodeLength(input, symbol);
						int distance = DecodeDistance(input, decoder.DistanceTree);
						matchDistance = distance;
						pendingLength = length;
						CopyPending(buffer, ref offset, ref count);
					}
				}
			}
			blockEnd = input.Position;
			return offset - start;
		}

		/// <summary>
		/// Copies up to count bytes of the pending match. At most matchDistance bytes are fetched
		/// and then repeated, which handles overlapping matches: with distance 3 and length 7 over
		/// "abc", it writes abc, abc, a. Whatever does not fit stays in pendingLength.
		/// </summary>
		private void CopyPending(byte[] buffer, ref int offset, ref int count)
		{
			int length = Math.Min(pendingLength, count);
			byte[] chunk = window.Fetch(matchDistance, Math.Min(length, matchDistance));
			count -= length;
			pendingLength -= length;
			while (length > chunk.Length)
			{
				Array.Copy(chunk, 0, buffer, offset, chunk.Length);
				offset += chunk.Length;
				length -= chunk.Length;
				window.Write(chunk, 0, chunk.Length);
			}
			Array.Copy(chunk, 0, buffer, offset, length);
			offset += length;
			window.Write(chunk, 0, length);
		}

		/// <summary>
		/// Returns false if the data ends before count bytes have been discarded.
		/// </summary>
		public bool Skip(int count)
		{
			byte[] buffer = new byte[1024];
			int read;
			while (count > 0 && (read = Read(buffer, 0, Math.Min(1024, count))) > 0)
			{
				count -= read;
			}
			return count <= 0;
		}

		public void Drain()
		{
			byte[] buffer = new byte[1024];
			while (Read(buffer, 0, 1024) > 0)
			{
			}
		}

		/// <summary>
		/// Walks from the root, taking One on a 1 bit and Zero on a 0 bit, until a leaf gives the
		/// symbol.
		/// </summary>
		private static int DecodeSymbol(BitReader input, HuffmanNode node)
		{
			while (node != null && !node.IsLeaf)
			{
				node = input.ReadBits(1) > 0 ? node.One : node.Zero;
			}
			return node.Symbol;
		}

		/// <summary>
		/// With base b and e extra bits, the result is b plus the next e bits read as an unsigned
		/// number.
		/// </summary>
		private static int DecodeLength(BitReader input, int symbol)
		{
			int baseLength;
			int extraBits;
			HuffmanTables.GetLengthBase(symbol, out baseLength, out extraBits);
			if (extraBits > 0)
			{
				return baseLength + input.ReadBits(extraBits);
			}
			return baseLength;
		}

		private static int DecodeDistance(BitReader input, HuffmanNode tree)
		{
			int code = DecodeSymbol(input, tree);
			int baseDistance = HuffmanTables.DistanceBase[code];
			int extraBits = HuffmanTables.DistanceExtraBits[code];
			if (extraBits > 0)
			{
				return baseDistance + input.ReadBits(extraBits);
			}
			return baseDistance;
		}

		private void ReadDynamicTrees(BitReader input, out ZipEntry[] literalCodes, out ZipEntry[] distanceCodes)
		{
			// Header counts give 257-288 literal/length codes, 1-32 distance codes and 4-19
			// code-length codes.
			int literalCount = input.ReadBits(5) + 257;
			int distanceCount = input.ReadBits(5) + 1;
			int codeLengthCount = input.ReadBits(4) + 4;
			int[] order = HuffmanTables.CodeLengthOrder;
			int[] codeLengths = new int[19];
			// Code-length code lengths arrive 3 bits each in CodeLengthOrder; entries that are not
			// sent stay 0.
			for (int i = 0; i < codeLengthCount; i++)
			{
				codeLengths[order[i]] = input.ReadBits(3);
			}
			HuffmanNode codeLengthTree = HuffmanTables.BuildTree(HuffmanTables.CreateCodes(codeLengths));
			// Both tables' lengths are decoded as one sequence, so a repeat code may span the two;
			// the sequence is split afterwards.
			int[] lengths = ReadCodeLengths(input, codeLengthTree, literalCount + distanceCount);
			literalCodes = new ZipEntry[literalCount];
			for (int i = 0; i < literalCount; i++)
			{
				literalCodes[i].Length = lengths[i];
			}
			HuffmanTables.AssignCodes(literalCodes);
			distanceCodes = new ZipEntry[distanceCount];
			for (int i = 0; i < distanceCount; i++)
			{
				distanceCodes[i].Length = lengths[i + literalCount];
			}
			HuffmanTables.AssignCodes(distanceCodes);
		}

		private static int[] ReadCodeLengths(BitReader input, HuffmanNode tree, int count)
		{
			int[] lengths = new int[count];
			int i = 0;
			while (i < count)
			{
				int code = DecodeSymbol(input, tree);
				// 0-15 are lengths; 16 repeats the previous length 3-6 times; 17 and 18 give zero
				// runs of 3-10 and 11-138 that only advance i, since the array starts zeroed. For
				// example, 18 with extra bits 5 skips 16 entries.
				if (code < 16)
				{
					lengths[i] = code;
				}
				else if (code == 16)
				{
					int repeat = input.ReadBits(2) + 3;
					for (int j = 0; j < repeat; j++)
					{
						lengths[i + j] = lengths[i - 1];
					}
					// One less, because the shared i++ below also advances.
					i += repeat - 1;
				}
				else if (code == 17)
				{
					int zeros = input.ReadBits(3) + 3;
					i += zeros - 1;
				}
				else if (code == 18)
				{
					int zeros = input.ReadBits(7) + 11;
					i += zeros - 1;
				}
				i++;
			}
			return lengths;
		}
	}

	private sealed class BitReader
	{
		private uint bitBuffer;
		private int bitPosition;
		private int bitCount;
		private Stream stream;
		internal long Position;

		internal BitReader(Stream stream)
		{
			this.stream = stream;
		}

		/// <summary>
		/// Bits come out least significant first, and each new byte is placed above the buffered
		/// bits. For example, with 5 bits left and 4 wanted, no byte is read.
		/// </summary>
		internal int ReadBits(int count)
		{
			Position += count;
			int needed = count - (bitCount - bitPosition);
			while (needed > 0)
			{
				// checked turns the -1 that ReadByte returns at end of stream into an
				// OverflowException.
				bitBuffer |= checked((uint)stream.ReadByte()) << bitCount;
				bitCount += 8;
				needed -= 8;
			}
			int result = (int)(bitBuffer >> bitPosition) & ((1 << count) - 1);
			bitPosition += count;
			if (bitCount == bitPosition)
			{
				bitCount = bitPosition = 0;
				bitBuffer = 0u;
				return result;
			}
			// Fewer than 8 unread bits remain after a read, so shifting out the consumed bits
			// keeps the buffer within a uint.
			if (bitPosition >= 8)
			{
				bitBuffer >>= bitPosition;
				bitCount -= bitPosition;
				bitPosition = 0;
			}
			return result;
		}

		/// <summary>
		/// Discards the unread bits of the current byte while still counting them in Position.
		/// </summary>
		internal void AlignToByte()
		{
			if (bitCount != bitPosition)
			{
				Position += bitCount - bitPosition;
			}
			bitCount = bitPosition = 0;
			bitBuffer = 0u;
		}

		/// <summary>
		/// Bypasses the bit buffer, so it is correct only when that buffer is empty, as after
		/// AlignToByte; Position grows by 8 per byte actually read.
		/// </summary>
		internal void ReadBytes(byte[] buffer, int offset, int count)
		{
			int read = stream.ReadAtLeast(buffer.AsSpan(offset, count), count, false);
			Position += read << 3;
		}
	}

	private sealed class OutputWindow
	{
		private byte[] buffer;
		private int position;
		internal int Size;
		internal long Total;

		internal OutputWindow(int size)
		{
			Size = size;
			buffer = new byte[size];
		}

		internal void Write(byte value)
		{
			buffer[position++] = value;
			if (position >= Size)
			{
				position = 0;
			}
			Total++;
		}

		internal void Write(byte[] source, int offset, int count)
		{
			Total += count;
			// Keeps only the last Size bytes, oldest at index 0, so the next write overwrites the
			// oldest.
			if (count >= Size)
			{
				Array.Copy(source, offset + count - Size, buffer, 0, Size);
				position = 0;
				return;
			}
			if (position + count > Size)
			{
				int first = Size - position;
				int rest = position + count - Size;
				Array.Copy(source, offset, buffer, position, first);
				Array.Copy(source, offset + first, buffer, 0, rest);
				position = rest;
				return;
			}
			Array.Copy(source, offset, buffer, position, count);
			position += count;
			if (position == Size)
			{
				position = 0;
			}
		}

		/// <summary>
		/// Copies bytes that start distance before the write position, wrapping to the ring's end.
		/// For example, with position 10, distance 30 and length 25, it copies 20 bytes from
		/// Size-20 and then 5 from index 0. Length must not exceed distance, which CopyPending
		/// ensures.
		/// </summary>
		internal byte[] Fetch(int distance, int length)
		{
			byte[] result = new byte[length];
			if (position >= distance)
			{
				Array.Copy(buffer, position - distance, result, 0, length);
				return result;
			}
			int first = distance - position;
			if (first < length)
			{
				Array.Copy(buffer, Size - first, result, 0, first);
				Array.Copy(buffer, 0, result, first, length - first);
			}
			else
			{
				Array.Copy(buffer, Size - first, result, 0, length);
			}
			return result;
		}
	}
}
