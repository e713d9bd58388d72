/*
 * Builds compressed input bit by bit, decodes it with BitMagic and checks the bytes that come out.
 * WriteBits packs header fields and raw bytes into a growing byte list, lowest bit first.
 * WriteCode feeds Huffman codes through WriteBits, highest bit first. Both advance one shared bit
 * counter, so calls must follow the stream's order. xUnit creates a new instance for each test, so
 * each test starts with an empty list.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace DraneTo.Tests
{
    public class BitMagicTests
    {
        private readonly List<byte> itsBytes = new List<byte>();
        /// <summary>
        /// Total bits written; modulo 8 it is the position inside the last byte.
        /// </summary>
        private int itsBitCount;

        private void WriteBits(int value, int count)
        {
            for (int i = 0; i < count; i++, itsBitCount++)
            {
                if (itsBitCount % 8 == 0) itsBytes.Add(0);
                // Bit i of value lands at position itsBitCount % 8. For example, WriteBits(9, 4)
                // after one bit sets positions 1 and 4, giving 0x12.
                itsBytes[itsBytes.Count - 1] |= (byte)(((value >> i) & 1) << (itsBitCount % 8));
            }
        }

        // Huffman codes are packed highest bit first
        private void WriteCode(int code, int length)
        {
            for (int bit = length - 1; bit >= 0; bit--) WriteBits((code >> bit) & 1, 1);
        }

        [Fact]
        public void CopyInflatesStoredThenFixedBlockWithBackReference()
        {
            WriteBits(0, 1);                      // not the last block
            WriteBits(9, 4);                      // stored
            // Rounds the counter up to the next byte boundary. After 5 bits the list holds one
            // byte, so the counter becomes 8 and the next bit opens a fresh byte.
            itsBitCount = itsBytes.Count * 8;     // align to byte
            // The 16-bit field holds 3, the number of bytes written next, XORed with 10954.
            WriteBits(3 ^ 10954, 16);
            foreach (byte b in Encoding.ASCII.GetBytes("abc")) WriteBits(b, 8);
            WriteBits(1, 1);                      // last block
            WriteBits(12, 4);                     // fixed Huffman
            WriteCode(0x30 + 'd', 8);             // literal 'd'
            WriteCode(260 - 256, 7);              // length 6
            // Length 6 at distance 4 copies from its own growing output. After "abcd" it yields a,
            // b, c, d, a, b, giving "abcdabcdab".
            WriteCode(3, 5);                      // distance 4
            WriteCode(0, 7);                      // end of block

            var output = new MemoryStream();
            BitMagic.Copy(new MemoryStream(itsBytes.ToArray()), output);

            Assert.Equal(Encoding.ASCII.GetBytes("abcdabcdab"), output.ToArray());
            output.SetLength(0);
            // The same input again, handed out two bytes per read, so the result must not depend
            // on how the reads are chunked.
            BitMagic.Copy(new TrickleStream(itsBytes.ToArray()), output);
            Assert.Equal(Encoding.ASCII.GetBytes("abcdabcdab"), output.ToArray());
        }

        [Fact]
        public void ReadIntoABufferAsLargeAsTheWindowKeepsTheNewestBytes()
        {
            WriteBits(0, 1);
            WriteBits(9, 4);
            itsBitCount = itsBytes.Count * 8;
            WriteBits(40000 ^ 10954, 16);
            for (int i = 0; i < 40000; i++) WriteBits(i % 251, 8);
            WriteBits(1, 1);
            WriteBits(12, 4);
            WriteCode(257 - 256, 7);              // length 3
            WriteCode(0, 5);                      // distance 1
            WriteCode(0, 7);

            var buffer = new byte[65536];
            int read = new BitMagic.Inflater(new MemoryStream(itsBytes.ToArray())).Read(buffer, 0, buffer.Length);

            Assert.Equal(40003, read);
            // Distance 1 repeats the last stored byte, 39999 % 251 = 90, three times; the i % 251
            // pattern means a wrong distance would read a different value.
            Assert.Equal(new byte[] { 39999 % 251, 39999 % 251, 39999 % 251 }, buffer[40000..40003]);
        }

        // hands out at most two bytes a read, as network streams may
        private sealed class TrickleStream : MemoryStream
        {
            public TrickleStream(byte[] bytes) : base(bytes) { }

            public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, System.Math.Min(count, 2));
        }
    }
}
