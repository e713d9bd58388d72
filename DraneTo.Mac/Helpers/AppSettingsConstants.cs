namespace DraneTo.Mac.Helpers
{
    /// <summary>
    /// Names of the app's stored settings
    /// </summary>
    public static class AppSettingsConstants
    {
        /// <summary>
        /// True until the user has passed the first-run welcome of the audit
        /// </summary>
        public const string FirstRunSettingName = "FirstRun";
    }
}
