namespace DraneTo.Mac
{
    /// <summary>
    /// Asset-catalog colour names of the controls, and the bundle identifier of the login helper
    /// </summary>
    public static class FrameworkConstants
    {
        #region Colour Names

        /// <summary>
        /// Each value must equal a colour name in the asset catalog; renaming one here or there
        /// breaks the lookup.
        /// </summary>
        public const string SignifiOrangeColor = "SignifiOrange";
        public const string SignifiOrangeColorNonClickable = "SignifiOrangeNonClickable";
        public const string SignifiOrangeColorPrimaryButtonBorderDisabled = "SignifiOrangePrimaryButtonBorderDisabled";
        public const string RalnoVanOrangeColor = "RalnoVanOrange";
        public const string SignifiGreenColor = "SignifiGreen";
        public const string SignifiNavyColor = "SignifiNavy";
        public const string SignifiLightGrayColor = "SignifiLightGray";
        public const string SignifiLightGrayColor6 = "SignifiLightGray6";
        public const string SignifiLightGrayColor30 = "SignifiLightGray30";
        public const string SignifiWhiteColor85 = "SignifiWhite85";
        public const string SignifiWhiteColor85Disabled = "SignifiWhite85Disabled";

        #endregion

        #region Bundle Identifiers

        /// <summary>
        /// The helper app that starts DraneTo at login
        /// </summary>
        public const string TrayAppBundleIdentifier = "com.ralnovan.draneto.launcher";

        #endregion
    }
}
