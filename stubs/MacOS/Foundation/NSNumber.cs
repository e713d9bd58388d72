// Stand-in for macOS Foundation NSNumber (Xamarin.Mac binding): only what DraneTo calls.
using System;
using System.Globalization;

namespace Foundation
{
    /// <summary>A boxed bool, number or enum. Its text is the C# text of the value ("True", "12.5", enums as numbers).</summary>
    public class NSNumber : NSObject
    {
        /// <summary>The C# value it wraps (an enum keeps its type, for printing).</summary>
        internal readonly object Raw;

        internal NSNumber(object value)
        {
            Raw = value;
        }

        public NSNumber(bool value) : this((object)value) { }
        public NSNumber(long value) : this((object)value) { }
        public NSNumber(double value) : this((object)value) { }

        object Plain => Raw switch
        {
            Enum value => Convert.ToInt64(value, CultureInfo.InvariantCulture),
            IntPtr value => (long)value,
            UIntPtr value => (ulong)value,
            char value => (int)value,
            _ => Raw,
        };

        public bool BoolValue => Raw is bool flag ? flag : Convert.ToDouble(Plain, CultureInfo.InvariantCulture) != 0;
        public long Int64Value => Convert.ToInt64(Number, CultureInfo.InvariantCulture);
        public double DoubleValue => Convert.ToDouble(Number, CultureInfo.InvariantCulture);

        object Number => Raw is bool flag ? (flag ? 1 : 0) : Plain;

        internal static bool ParseBool(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            text = text.Trim();
            if (bool.TryParse(text, out var flag))
            {
                return flag;
            }

            if (string.Equals(text, "YES", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) && number != 0;
        }

        public override string ToString() => Convert.ToString(Plain, CultureInfo.InvariantCulture);

        public override bool Equals(object obj) => obj is NSNumber other && Equals(other.Plain, Plain);

        public override int GetHashCode() => Plain?.GetHashCode() ?? 0;
    }
}
