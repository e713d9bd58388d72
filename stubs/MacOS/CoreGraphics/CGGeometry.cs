// Stand-in for macOS CoreGraphics (Xamarin.Mac binding): only what DraneTo calls.
using System;

namespace CoreGraphics
{
    public struct CGPoint
    {
        public nfloat X { get; set; }
        public nfloat Y { get; set; }

        public CGPoint(double x, double y) { X = x; Y = y; }

        public override string ToString() => FormattableString.Invariant($"{{X={X.Value}, Y={Y.Value}}}");
    }

    public struct CGSize
    {
        public nfloat Width { get; set; }
        public nfloat Height { get; set; }

        public CGSize(double width, double height) { Width = width; Height = height; }

        public override string ToString() => FormattableString.Invariant($"{{Width={Width.Value}, Height={Height.Value}}}");
    }

    /// <summary>
    /// Only origin and size are kept, unlike Xamarin's CGRect, which also has Location, edges and
    /// geometry helpers.
    /// </summary>
    public struct CGRect
    {
        public nfloat X { get; set; }
        public nfloat Y { get; set; }
        public nfloat Width { get; set; }
        public nfloat Height { get; set; }

        public CGRect(double x, double y, double width, double height)
        {
            X = x; Y = y; Width = width; Height = height;
        }

        public CGSize Size
        {
            get => new CGSize(Width, Height);
            set { Width = value.Width; Height = value.Height; }
        }

        public override string ToString() =>
            FormattableString.Invariant($"{{X={X.Value}, Y={Y.Value}, Width={Width.Value}, Height={Height.Value}}}");
    }
}
