namespace DraneTo.Mac.Helpers
{
    /// <summary>
    /// Texts of the Wi-Fi audit screen: headers, the six checks and their results, banners and icon glyphs
    /// </summary>
    public static class Resource
    {
        #region Scan Page

        /// <summary>
        /// Header of the scanning page before a snapshot; {0} is the room line ("\n for Kitchen") or empty
        /// </summary>
        public const string ScanNowHeader = "Scan your Wi-Fi now{0}";

        /// <summary>
        /// Header of the scanning page once the snapshot is complete; {0} as in <see cref="ScanNowHeader"/>
        /// </summary>
        public const string ScanCompleteHeader = "Scan complete{0}";

        /// <summary>
        /// Word before the room's name in the scanning page header
        /// </summary>
        public const string For = "for";

        /// <summary>
        /// Home site summary after a snapshot; {0} is the number of issues, and the word <see cref="Issue"/> or <see cref="Issues"/> is appended
        /// </summary>
        public const string HomeSitefoundMultipleIssuesRegEx = "Your home Wi-Fi has {0} ";

        /// <summary>
        /// One issue found
        /// </summary>
        public const string Issue = "issue";

        /// <summary>
        /// Several (or no) issues found
        /// </summary>
        public const string Issues = "issues";

        #endregion

        #region Network Checks

        /// <summary>
        /// Titles of the audit checks, in the order they are listed; each has a pass and a fail
        /// line below, named after the title constant.
        /// </summary>
        public const string DetailsCheckNetworkGateway = "Network gateway";
        public const string DetailsCheckInternet = "Internet connection";
        public const string DetailsCheckCommonWebsites = "Common websites";
        public const string DetailsCheckWifiSignalStrength = "Wi-Fi signal strength";
        /// <summary>
        /// The access-point check passes only when no better access point is in range.
        /// </summary>
        public const string DetailsConnectedAccessPoint = "Connected access point";
        /// <summary>
        /// Upload and download are separate checks, each with its own result line and its own
        /// needed speed.
        /// </summary>
        public const string DetailsCheckWifiDataUpload = "Wi-Fi upload speed";
        public const string DetailsCheckWifiDataDownload = "Wi-Fi download speed";

        #endregion

        #region Network Check Results

        /// <summary>
        /// Result line of a check that has not run yet
        /// </summary>
        public const string TestResultsNotYetChecked = "Not checked yet";

        /// <summary>
        /// Result lines, shown once a check has run. Before that every check shows
        /// TestResultsNotYetChecked.
        /// </summary>
        public const string TestResultsNetworkGatewayPass = "Your router answers.";
        public const string TestResultsNetworkGatewayFail = "Your router does not answer.";
        /// <summary>
        /// The internet line is followed by the local and public IP addresses, built from
        /// LocalIpAddressPrefix and PublicIpAddressPrefix.
        /// </summary>
        public const string TestResultsInternetPass = "You are connected to the internet.";
        public const string TestResultsInternetFail = "No internet connection was found.";
        /// <summary>
        /// A fail on this check lists the websites that did not answer after
        /// UnreachableWebsitesPrefix, joined with WebsiteSeparator.
        /// </summary>
        public const string TestResultsCommonWebsitesPass = "Common websites can be reached.";
        public const string TestResultsCommonWebsitesFail = "Some common websites cannot be reached.";
        /// <summary>
        /// The signal lines go with SignalQualityFormat and SignalDbmFormat, e.g. "Signal quality
        /// 70% (-55 dBm)".
        /// </summary>
        public const string TestResultsWifiSignalStrengthPass = "The Wi-Fi signal is strong enough.";
        public const string TestResultsWifiSignalStrengthFail = "The Wi-Fi signal is weak here.";
        /// <summary>
        /// A fail means this machine is on a weaker access point than one it can reach.
        /// </summary>
        public const string TestResultsConnectedAccessPointPass = "You are connected to the best access point.";
        public const string TestResultsConnectedAccessPointFail = "A better access point is in range.";
        /// <summary>
        /// The upload speed is judged against the needs of the user's activities, which is why the
        /// detail adds RequiredUploadSpeedFormat: "Upload 3.5 Mbps (needed 5 Mbps)".
        /// </summary>
        public const string TestResultsWifiDataUploadPass = "Upload speed meets your activities' needs.";
        public const string TestResultsWifiDataUploadFail = "Upload speed is too slow for your activities.";
        /// <summary>
        /// As with upload: "Download 12.35 Mbps (needed 25 Mbps)". "0.##" rounds to two decimals
        /// and drops trailing zeros.
        /// </summary>
        public const string TestResultsWifiDataDownloadPass = "Download speed meets your activities' needs.";
        public const string TestResultsWifiDataDownloadFail = "Download speed is too slow for your activities.";

        #endregion

        #region Network Check Details

        /// <summary>
        /// Before the router's address in the gateway check
        /// </summary>
        public const string GatewayIpAddressPrefix = "Gateway IP address: ";

        /// <summary>
        /// Before this machine's address in the internet check
        /// </summary>
        public const string LocalIpAddressPrefix = "Local IP address: ";

        /// <summary>
        /// Between the local address and the public address in the internet check
        /// </summary>
        public const string PublicIpAddressPrefix = ", public IP address: ";

        /// <summary>
        /// Before the list of websites that did not answer
        /// </summary>
        public const string UnreachableWebsitesPrefix = "Unreachable: ";

        /// <summary>
        /// Between two websites in a list
        /// </summary>
        public const string WebsiteSeparator = ", ";

        /// <summary>
        /// Signal quality; {0} is the percentage
        /// </summary>
        public const string SignalQualityFormat = "Signal quality {0}%";

        /// <summary>
        /// Follows <see cref="SignalQualityFormat"/>; {0} is the signal in dBm
        /// </summary>
        public const string SignalDbmFormat = " ({0} dBm)";

        /// <summary>
        /// Measured upload speed; {0} in Mbps
        /// </summary>
        public const string UploadSpeedFormat = "Upload {0:0.##} Mbps";

        /// <summary>
        /// Follows <see cref="UploadSpeedFormat"/>; {0} is the speed the chosen activities need, in Mbps
        /// </summary>
        public const string RequiredUploadSpeedFormat = " (needed {0:0.##} Mbps)";

        /// <summary>
        /// Measured download speed; {0} in Mbps
        /// </summary>
        public const string DownloadSpeedFormat = "Download {0:0.##} Mbps";

        /// <summary>
        /// Follows <see cref="DownloadSpeedFormat"/>; {0} is the speed the chosen activities need, in Mbps
        /// </summary>
        public const string RequiredDownloadSpeedFormat = " (needed {0:0.##} Mbps)";

        #endregion

        #region Banners

        /// <summary>
        /// Banner shown to a user without a subscription who asks for a scan
        /// </summary>
        public const string ResumeScanningWithSubscriptionDescriptionRegEx = "Scanning needs a Signifi subscription. Subscribe to resume scanning your Wi-Fi.";

        /// <summary>
        /// Button of the banner shown to a user without a subscription
        /// </summary>
        public const string GoToSiteVisitInSignifiButtonTitle = "Go to Site Visit in Signifi";

        /// <summary>
        /// Banner shown when an audit stopped with an error
        /// </summary>
        public const string TestFailedNotExpectedBannerDescriptionRegEx = "The Wi-Fi audit did not finish as expected.";

        /// <summary>
        /// Button of the failed-audit banner that runs the audit again
        /// </summary>
        public const string TryAgainButtonText = "Try again";

        #endregion

        #region Links

        /// <summary>
        /// The Signifi page where a free trial starts (setting <c>SignifiLandingPageUrl</c>)
        /// </summary>
        public static string SignifiLandingPage =>
            ApplicationConfiguration.Read("SignifiLandingPageUrl");

        #endregion

        #region Icon Glyphs

        /// <summary>
        /// Warning triangle
        /// </summary>
        public const string MGWarningIcon = "\uF071";

        /// <summary>
        /// Information circle
        /// </summary>
        public const string RalnovanFontInfoCircleIcon = "\uF05A";

        /// <summary>
        /// Note
        /// </summary>
        public const string NotesIcon = "\uF249";

        /// <summary>
        /// Camera, on the Take snapshot button
        /// </summary>
        public const string SnapshotIcon = "\uF030";

        #endregion
    }
}
