/*
 * Root view type that the banner controller casts its View to; both constructors only forward to
 * NSView.
 */
using System;
using AppKit;
using Foundation;

namespace DraneTo.Mac
{
    [Register("SubscriptionBannerView")]
    public class SubscriptionBannerView : NSView
    {
        public SubscriptionBannerView(IntPtr handle) : base(handle)
        {
            
        }

        [Export("initWithCoder:")]
        public SubscriptionBannerView(NSCoder coder) : base(coder)
        {
           
        }

        private void initialize()
        {
            
        }
    }
}
