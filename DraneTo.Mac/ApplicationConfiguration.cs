/*
 * Resolves the app's server addresses and page links by key through one shared Mac settings
 * accessor.
 */
using RalnoVan.Infrastructure.Mac.Services;

namespace DraneTo.Mac
{
    /// <summary>
    /// The servers and pages the app uses: settings (user defaults, else Info.plist), never literals
    /// </summary>
    public static class ApplicationConfiguration
    {
        private static readonly MacAppSettingsAccessor itsSettings = new MacAppSettingsAccessor();

        /// <summary>
        /// Each property calls Read on every access, so a changed setting shows on the next read;
        /// nothing is cached here.
        /// </summary>
        public static string AuthServerUrl => Read("AuthServerUrl");

        public static string ClientId => Read("ClientId");

        public static string ManageAccountUrl => Read("ManageAccountUrl");

        public static string UserGuideUrl => Read("UserGuideUrl");

        public static string CommunityForumUrl => Read("CommunityForumUrl");

        public static string TrainingUrl => Read("TrainingUrl");

        /// <summary>
        /// Other classes also call this directly for keys that have no property here, such as
        /// Environment and CloudDashboardUrl.
        /// </summary>
        public static string Read(string key)
        {
            return itsSettings.ReadDefaultSetting<string>(key);
        }
    }
}
