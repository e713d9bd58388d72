/*
 * A base NSViewController whose ViewDidLoad runs the base call and then passes the controller to
 * AppDelegate.SatisfyViewController. This requires the application delegate to be an AppDelegate.
 */
using AppKit;
using Foundation;
using System;
using DraneTo.Mac.Mac.Services;

namespace DraneTo.Mac.Controllers
{
    public class BaseViewController : NSViewController
    {
        #region Constructors
        public BaseViewController(IntPtr handle) : base(handle)
        {
        }

        public BaseViewController(NSCoder coder) : base(coder)
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            (NSApplication.SharedApplication.Delegate as AppDelegate).SatisfyViewController(this);
        }

        #endregion Constructors
    }
}
