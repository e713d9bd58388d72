// Stand-in for Xamarin.Mac's System.nfloat (a native-size float, a double here): only what DraneTo calls.
using System.Globalization;

namespace System
{
    public readonly struct nfloat : IEquatable<nfloat>, IComparable<nfloat>
    {
        public readonly double Value;

        public nfloat(double value) { Value = value; }

        public static implicit operator nfloat(double value) => new nfloat(value);
        public static implicit operator nfloat(float value) => new nfloat(value);
        public static implicit operator nfloat(int value) => new nfloat(value);
        public static implicit operator double(nfloat value) => value.Value;
        public static explicit operator float(nfloat value) => (float)value.Value;

        public static nfloat operator +(nfloat a, nfloat b) => new nfloat(a.Value + b.Value);
        public static nfloat operator -(nfloat a, nfloat b) => new nfloat(a.Value - b.Value);
        public static nfloat operator *(nfloat a, nfloat b) => new nfloat(a.Value * b.Value);
        public static nfloat operator /(nfloat a, nfloat b) => new nfloat(a.Value / b.Value);

        public static bool operator <=(nfloat a, nfloat b) => a.Value <= b.Value;
        public static bool operator >=(nfloat a, nfloat b) => a.Value >= b.Value;

        public bool Equals(nfloat other) => Value.Equals(other.Value);
        public override bool Equals(object obj) => obj is nfloat other && Equals(other);
        public override int GetHashCode() => Value.GetHashCode();
        public int CompareTo(nfloat other) => Value.CompareTo(other.Value);
        /// <summary>
        /// Formats with the invariant culture, where Xamarin.Mac's nfloat uses the current culture,
        /// so 1.5 prints as "1.5" even under a locale with a decimal comma.
        /// </summary>
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }
}
