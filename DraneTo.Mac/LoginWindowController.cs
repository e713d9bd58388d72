using System;
using AppKit;
using Foundation;

namespace DraneTo.Mac
{
    /// <summary>
    /// The window that holds the sign-in view and, after sign-in, the router
    /// </summary>
    [Register("LoginWindowController")]
    public class LoginWindowController : NSWindowController
    {
        /// <summary>
        /// The native side creates it through this handle; the class adds no behaviour.
        /// </summary>
        public LoginWindowController(IntPtr handle) : base(handle)
        {
        }
    }
}
