// Stand-in for macOS AppKit NSFont (Xamarin.Mac binding): only what DraneTo calls.
using System;
using System.Globalization;
using Foundation;

namespace AppKit
{
    /// <summary>A font by name and size (every name is there: nothing is drawn).</summary>
    public class NSFont : NSObject
    {
        NSFont(string fontName, nfloat pointSize)
        {
            FontName = fontName;
            PointSize = pointSize;
        }

        public string FontName { get; }

        public nfloat PointSize { get; }

        public static nfloat SystemFontSize => 13;

        public static NSFont FromFontName(string fontName, nfloat fontSize) => new NSFont(fontName, fontSize <= 0 ? 12 : fontSize);

        public static NSFont SystemFontOfSize(nfloat fontSize) => new NSFont(".AppleSystemUIFont", fontSize <= 0 ? SystemFontSize : fontSize);

        public override string ToString() => FontName + " " + PointSize.Value.ToString(CultureInfo.InvariantCulture);
    }
}
