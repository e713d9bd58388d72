// Stand-in for macOS AppKit drawing (Xamarin.Mac binding): only what DraneTo calls; nothing is drawn.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSBezierPath : NSObject
    {
        public nfloat LineWidth { get; set; } = 1;

        public NSLineCapStyle LineCapStyle { get; set; }

        public void MoveTo(CGPoint point)
        {
        }

        public void LineTo(CGPoint point)
        {
        }

        public void SetLineDash(nfloat[] values, nfloat phase)
        {
        }

        public void Stroke()
        {
        }
    }

    public static class NSStringDrawing
    {
        public static void DrawAtPoint(string str, CGPoint point, NSStringAttributes attributes)
        {
        }
    }

    public class NSImage : NSObject
    {
        NSImage(string name)
        {
            Name = name;
        }

        internal string Name { get; }

        /// <summary>An image of the app's asset catalog, by name (nothing is loaded).</summary>
        public static NSImage ImageNamed(string name) => new NSImage(name);

        public override string ToString() => Name;
    }
}
