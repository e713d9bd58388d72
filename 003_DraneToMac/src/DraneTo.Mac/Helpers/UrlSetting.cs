using System;
using Foundation;

namespace DraneTo.Mac.Helpers
{
    /// <summary>
    /// Reads a URL the app opens from its settings: an environment variable, else a key of Info.plist, else a placeholder
    /// </summary>
    internal static class UrlSetting
    {
        /// <summary>
        /// The URL set by <paramref name="environmentVariable"/> or by <paramref name="infoPlistKey"/>, or <paramref name="fallback"/>
        /// </summary>
        internal static string Read(string infoPlistKey, string environmentVariable, string fallback)
        {
            var fromEnvironment = Environment.GetEnvironmentVariable(environmentVariable);
            if (!string.IsNullOrWhiteSpace(fromEnvironment))
            {
                return fromEnvironment;
            }

            var fromInfoPlist = NSBundle.MainBundle?.ObjectForInfoDictionary(infoPlistKey)?.ToString();
            return string.IsNullOrWhiteSpace(fromInfoPlist) ? fallback : fromInfoPlist;
        }
    }
}
