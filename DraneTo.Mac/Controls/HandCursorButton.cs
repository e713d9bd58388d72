using System;
using AppKit;
using Foundation;

namespace DraneTo.Mac
{
    /// <summary>
    /// A button that shows the pointing-hand cursor while the mouse is over it
    /// </summary>
    [Register("HandCursorButton")]
    public class HandCursorButton : NSButton
    {
        /// <summary>
        /// The handle constructor lets the storyboard create this button.
        /// </summary>
        public HandCursorButton(IntPtr handle) : base(handle)
        {
        }
    }
}
