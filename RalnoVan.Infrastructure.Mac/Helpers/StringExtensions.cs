using AppKit;
using Foundation;

namespace RalnoVan.Infrastructure.Mac.Helpers
{
    /// <summary>
    /// Opening URLs in the user's browser
    /// </summary>
    public static class StringExtensions
    {
        public static void Browse(this string url)
        {
            // Opens the URL with the system's default handler for its scheme, such as the browser
            // for http.
            NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(url));
        }
    }
}
