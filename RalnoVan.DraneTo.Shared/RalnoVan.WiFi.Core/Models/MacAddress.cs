/*
 * Holds a MAC address as a single 64-bit number parsed from hex text, prints it back as six
 * colon-separated bytes, and compares addresses by that number.
 */
using System;
using System.Globalization;
using System.Linq;
using RalnoVan.WiFi.Core.Interfaces;

namespace RalnoVan.WiFi.Core.Models
{
    /// <summary>
    /// A MAC address such as a0:b1:c2:d3:e4:f5
    /// </summary>
    public class MacAddress : IMacAddress
    {
        public MacAddress(string text)
        {
            // Colons and dashes are removed before parsing, so "a0-b1-c2-d3-e4-f5" and
            // "a0b1c2d3e4f5" give the same value; null, non-hex text or any other separator makes
            // this throw.
            ItsUlongValue = ulong.Parse(text.Replace(":", "").Replace("-", ""), NumberStyles.HexNumber);
        }

        public ulong ItsUlongValue { get; }

        public override string ToString()
        {
            // Byte i comes from bits 8*(5-i) upward, so only the low 48 bits are printed; for
            // example, 0xa0b1c2d3e4f5 prints as a0:b1:c2:d3:e4:f5.
            return string.Join(":", Enumerable.Range(0, 6).Select(i => ((ItsUlongValue >> (8 * (5 - i))) & 0xff).ToString("x2")));
        }

        public override bool Equals(object obj)
        {
            // Equal to any IMacAddress with the same value, not only to another MacAddress.
            return obj is IMacAddress other && other.ItsUlongValue == ItsUlongValue;
        }

        public override int GetHashCode()
        {
            return ItsUlongValue.GetHashCode();
        }
    }
}
