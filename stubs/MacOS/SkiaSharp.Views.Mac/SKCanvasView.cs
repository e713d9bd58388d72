// Stand-in for SkiaSharp.Views.Mac: only what DraneTo calls (the real SkiaSharp package gives SKColor and SKSize).
using AppKit;
using CoreGraphics;
using SkiaSharp;

namespace SkiaSharp.Views.Mac
{
    /// <summary>A view Skia draws into; its canvas is the size of its frame (nothing is drawn).</summary>
    public class SKCanvasView : NSView
    {
        public SKCanvasView()
        {
        }

        public SKSize CanvasSize => new SKSize((float)Frame.Width, (float)Frame.Height);
    }

    public static class AppleExtensions
    {
        public static SKColor ToSKColor(this CGColor color) =>
            color == null
                ? SKColors.Empty
                : new SKColor(CGColor.ToByte(color.Red), CGColor.ToByte(color.Green), CGColor.ToByte(color.Blue), CGColor.ToByte(color.Alpha));
    }
}
