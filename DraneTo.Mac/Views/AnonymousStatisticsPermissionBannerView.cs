using System;

using Foundation;
using AppKit;

namespace DraneTo.Mac
{
    /// <summary>
    /// An empty view. It is registered so the interface file can instantiate it by this name.
    /// </summary>
    [Register ("AnonymousStatisticsPermissionBannerView")]
    public class AnonymousStatisticsPermissionBannerView : NSView
    {
        // Called when created from unmanaged code
        public AnonymousStatisticsPermissionBannerView(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public AnonymousStatisticsPermissionBannerView(NSCoder coder) : base(coder)
        {
        }
    }
}
