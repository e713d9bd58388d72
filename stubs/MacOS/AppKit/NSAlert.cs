// Stand-in for macOS AppKit NSAlert and NSWorkspace (Xamarin.Mac binding): only what DraneTo calls.
using System;
using Foundation;

namespace AppKit
{
    /// <summary>An alert: running it prints "alert MESSAGE: INFORMATIVE TEXT" and answers with the first button.</summary>
    public class NSAlert : NSObject
    {
        public NSAlertStyle AlertStyle { get; set; }

        public string MessageText { get; set; } = string.Empty;

        public string InformativeText { get; set; } = string.Empty;

        public nint RunModal()
        {
            Console.Out.WriteLine($"alert {MessageText}: {InformativeText}");
            Console.Out.Flush();
            return 1000;
        }
    }

    /// <summary>The workspace: opening a URL prints "open URL".</summary>
    public class NSWorkspace : NSObject
    {
        static NSWorkspace shared;

        NSWorkspace()
        {
        }

        public static NSWorkspace SharedWorkspace => shared ??= new NSWorkspace();

        public bool OpenUrl(NSUrl url)
        {
            if (url == null)
            {
                return false;
            }

            Console.Out.WriteLine($"open {url.AbsoluteString}");
            Console.Out.Flush();
            return true;
        }
    }
}
