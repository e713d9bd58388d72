using System;
using Foundation;
using RalnoVan.Infrastructure.Interfaces;

namespace RalnoVan.Infrastructure.Mac.Services
{
    /// <summary>
    /// The app's version (CFBundleShortVersionString) and copyright (NSHumanReadableCopyright) from its Info.plist
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IAppInfoBase))]
    public class MacAppInfo : IAppInfoBase
    {
        /// <summary>
        /// The version as major.minor.build (0.0.0 when Info.plist has none)
        /// </summary>
        public Version GetVersion()
        {
            return Version.TryParse(InfoValue("CFBundleShortVersionString"), out Version version)
                ? new Version(version.Major, version.Minor, Math.Max(version.Build, 0))
                : new Version(0, 0, 0);
        }

        public string GetCopyright()
        {
            // Empty, never null, when the key is absent.
            return InfoValue("NSHumanReadableCopyright") ?? string.Empty;
        }

        private static string InfoValue(string key)
        {
            // The value is trimmed; null when the key is absent.
            return NSBundle.MainBundle.InfoDictionary.ObjectForKey(new NSString(key))?.ToString()?.Trim();
        }
    }
}
