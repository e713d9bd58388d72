namespace DraneTo.Mac.Helpers
{
    /// <summary>
    /// Texts and settings of the site-type and replace-home-site screens
    /// </summary>
    public static class Constants
    {
        #region Messages

        /// <summary>
        /// Title of the alert shown when the cloud did not remove the home site
        /// </summary>
        public const string FailedToRemoveHomeSite = "Failed to remove your home site";

        /// <summary>
        /// Title of the alert shown when the chosen site could not be saved
        /// </summary>
        public const string FailedToSaveSite = "Failed to save your site";

        /// <summary>
        /// Text of the alert shown when a cloud call failed
        /// </summary>
        public const string RetryCloudOperation = "The DraneTo cloud could not be reached. Check your connection and try again.";

        #endregion

        #region Subscriptions

        /// <summary>
        /// The subscription offering with a fixed number of sites: a user on it who cannot add a home site
        /// is shown the site-limit view rather than the offer to replace the existing home site
        /// </summary>
        public const string SiteLimitSubscriptionOffering = "Signifi Home";

        #endregion

        #region Links

        /// <summary>
        /// The cloud dashboard, where sites are managed (setting <c>CloudDashboardUrl</c>)
        /// </summary>
        public static string CloudDashboardUrl =>
            ApplicationConfiguration.Read("CloudDashboardUrl");

        #endregion
    }
}
