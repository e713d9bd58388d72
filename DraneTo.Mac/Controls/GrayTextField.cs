using System;
using AppKit;
using Foundation;

namespace DraneTo.Mac
{
    /// <summary>
    /// A label in the secondary (gray) text colour
    /// </summary>
    [Register("GrayTextField")]
    public class GrayTextField : NSTextField
    {
        public GrayTextField(IntPtr handle) : base(handle)
        {
            // Only the handle constructor exists, so the colour is set when the storyboard creates
            // the field.
            TextColor = NSColor.SystemGrayColor;
        }
    }
}
