// Stand-in for macOS AppKit NSColor (Xamarin.Mac binding): only what DraneTo calls.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// An RGBA colour. Colours from the asset catalog (<see cref="FromName"/>) and system colours
    /// keep their name, which is what they print as; others print as #RRGGBBAA.
    /// </summary>
    public class NSColor : NSObject
    {
        readonly double red, green, blue, alpha;
        readonly string name;

        NSColor(double red, double green, double blue, double alpha, string name = null)
        {
            this.red = red;
            this.green = green;
            this.blue = blue;
            this.alpha = alpha;
            this.name = name;
        }

        public static NSColor FromRgb(int red, int green, int blue) => new NSColor(red / 255.0, green / 255.0, blue / 255.0, 1);

        /// <summary>A colour of the app's asset catalog; there is none here, so it is a named mid grey.</summary>
        public static NSColor FromName(string name) => new NSColor(0.5, 0.5, 0.5, 1, name);

        public static NSColor White => new NSColor(1, 1, 1, 1, "white");
        public static NSColor LabelColor => new NSColor(0, 0, 0, 0.85, "labelColor");
        public static NSColor SecondaryLabelColor => new NSColor(0, 0, 0, 0.5, "secondaryLabelColor");
        public static NSColor SystemGrayColor => new NSColor(0.56, 0.56, 0.58, 1, "systemGrayColor");

        public CGColor CGColor => new CGColor(red, green, blue, alpha, name);

        public NSColor ColorWithAlphaComponent(nfloat alpha) =>
            new NSColor(red, green, blue, alpha, name == null ? null : $"{name} alpha {alpha}");

        public void SetStroke()
        {
        }

        public override string ToString() => name ?? CGColor.ToString();
    }
}
