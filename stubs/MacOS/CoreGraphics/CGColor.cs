// Stand-in for macOS CoreGraphics CGColor (Xamarin.Mac binding): only what DraneTo calls.
using System;

namespace CoreGraphics
{
    /// <summary>An RGBA colour (components 0..1); a named colour keeps its name for printing.</summary>
    public class CGColor
    {
        internal readonly double Red, Green, Blue, Alpha;
        internal readonly string Name;

        internal CGColor(double red, double green, double blue, double alpha, string name = null)
        {
            Red = red; Green = green; Blue = blue; Alpha = alpha; Name = name;
        }

        internal static byte ToByte(double component) =>
            (byte)Math.Round(Math.Clamp(component, 0.0, 1.0) * 255.0);

        internal string Hex =>
            "#" + ToByte(Red).ToString("X2") + ToByte(Green).ToString("X2") + ToByte(Blue).ToString("X2") + ToByte(Alpha).ToString("X2");

        public override string ToString() => Name ?? Hex;
    }
}
