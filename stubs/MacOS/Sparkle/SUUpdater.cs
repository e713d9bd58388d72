// Stand-in for the Sparkle update framework (its Xamarin.Mac binding): only what DraneTo calls.
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using Foundation;

namespace Sparkle
{
    /// <summary>
    /// Checks the appcast for a newer version: the feed is $DRANETO_SUFEEDURL, else SUFeedURL in
    /// Info.plist (http(s)). The newest item's version (its enclosure's
    /// sparkle:shortVersionString, else sparkle:version) is
    /// compared with the app's CFBundleShortVersionString and one line is printed:
    /// "update: version X is available (this is Y)", "update: Y is up to date (newest X)" or
    /// "update: check failed: ...".
    /// </summary>
    public class SUUpdater : NSObject
    {
        static SUUpdater shared;

        SUUpdater()
        {
        }

        public static SUUpdater SharedUpdater => shared ??= new SUUpdater();

        /// <summary>The user asked: checks now and prints the answer before returning.</summary>
        public void CheckForUpdates(NSObject sender)
        {
            var result = Task.Run(CheckAsync).GetAwaiter().GetResult();
            Console.Out.WriteLine(result);
            Console.Out.Flush();
        }

        /// <summary>Checks in the background; the answer is printed from the main thread.</summary>
        public void CheckForUpdatesInBackground()
        {
            Task.Run(async () =>
            {
                var result = await CheckAsync().ConfigureAwait(false);
                BeginInvokeOnMainThread(() =>
                {
                    Console.Out.WriteLine(result);
                    Console.Out.Flush();
                });
            });
        }

        static async Task<string> CheckAsync()
        {
            try
            {
                var feed = Environment.GetEnvironmentVariable("DRANETO_SUFEEDURL");
                if (string.IsNullOrEmpty(feed))
                {
                    feed = NSBundle.MainBundle.ObjectForInfoDictionary("SUFeedURL")?.ToString();
                }

                if (string.IsNullOrEmpty(feed))
                {
                    return "update: check failed: no SUFeedURL";
                }

                var appcast = XDocument.Parse(await ReadFeedAsync(feed).ConfigureAwait(false));
                var newest = appcast.Descendants()
                    .Where(element => element.Name.LocalName == "item")
                    .Select(ItemVersion)
                    .Where(version => !string.IsNullOrEmpty(version))
                    .OrderByDescending(version => version, Comparer.Instance)
                    .FirstOrDefault();
                if (newest == null)
                {
                    return "update: check failed: the appcast has no item with a version";
                }

                var current = NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString")?.ToString() ?? "0";
                return Comparer.Instance.Compare(newest, current) > 0
                    ? $"update: version {newest} is available (this is {current})"
                    : $"update: {current} is up to date (newest {newest})";
            }
            catch (Exception exception)
            {
                return $"update: check failed: {exception.Message}";
            }
        }

        static async Task<string> ReadFeedAsync(string feed)
        {
            using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
            return await client.GetStringAsync(feed).ConfigureAwait(false);
        }

        static string ItemVersion(XElement item)
        {
            string Named(XElement element, string name) =>
                element?.Attributes().FirstOrDefault(attribute => attribute.Name.LocalName == name)?.Value;

            var enclosure = item.Elements().FirstOrDefault(element => element.Name.LocalName == "enclosure");
            return Named(enclosure, "shortVersionString") ??
                   Named(enclosure, "version");
        }

        /// <summary>Compares dotted versions part by part, numerically where both parts are numbers.</summary>
        sealed class Comparer : System.Collections.Generic.IComparer<string>
        {
            internal static readonly Comparer Instance = new Comparer();

            public int Compare(string x, string y)
            {
                var left = (x ?? string.Empty).Trim().Split('.', '-', ' ');
                var right = (y ?? string.Empty).Trim().Split('.', '-', ' ');
                for (var i = 0; i < Math.Max(left.Length, right.Length); i++)
                {
                    var a = i < left.Length ? left[i] : "0";
                    var b = i < right.Length ? right[i] : "0";
                    int order;
                    if (long.TryParse(a, NumberStyles.Integer, CultureInfo.InvariantCulture, out var numberA) &&
                        long.TryParse(b, NumberStyles.Integer, CultureInfo.InvariantCulture, out var numberB))
                    {
                        order = numberA.CompareTo(numberB);
                    }
                    else
                    {
                        order = string.CompareOrdinal(a, b);
                    }

                    if (order != 0)
                    {
                        return order;
                    }
                }

                return 0;
            }
        }
    }
}
