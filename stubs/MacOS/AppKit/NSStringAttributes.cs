// Stand-in for macOS AppKit text attributes (Xamarin.Mac binding): only what DraneTo calls.
using Foundation;

namespace AppKit
{
    public class NSStringAttributes
    {
        public NSFont Font { get; set; }
        public NSColor ForegroundColor { get; set; }
        public NSColor UnderlineColor { get; set; }
        public int? UnderlineStyle { get; set; }
        public NSParagraphStyle ParagraphStyle { get; set; }
    }

    public class NSParagraphStyle : NSObject
    {
        public virtual NSTextAlignment Alignment { get; set; } = NSTextAlignment.Natural;
    }

    public class NSMutableParagraphStyle : NSParagraphStyle
    {
    }
}
