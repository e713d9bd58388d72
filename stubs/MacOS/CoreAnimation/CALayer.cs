// Stand-in for macOS CoreAnimation CALayer (Xamarin.Mac binding): only what DraneTo calls.
using System;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
    /// <summary>A view's layer: its colours and corner, kept (nothing is drawn).</summary>
    public class CALayer : NSObject
    {
        public CGColor BackgroundColor { get; set; }
        public CGColor BorderColor { get; set; }
        public nfloat BorderWidth { get; set; }
        public nfloat CornerRadius { get; set; }
    }
}
