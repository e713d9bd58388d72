/*
 * Drives the whole app end to end: each test builds an AppRun, which starts a fresh server and
 * temp folder, then feeds a script of commands to a new app process and checks the printed text
 * and the files the app leaves in that folder. The app echoes each command as a line such as ">
 * show" or "> click Next", so splitting the output on those lines gives what was printed after a
 * given command. A test that calls Run more than once starts the app again over the same folder,
 * so token, defaults and data carry over. The Run overload with a callback edits the device file
 * while a single process keeps running.
 */
using System.IO;
using Xunit;

namespace DraneTo.Tests
{
    /// <summary>
    /// The app's jobs, each driven through the host stand-in's commands as a user drives them
    /// </summary>
    public class AppJobsTests
    {
        /// <summary>
        /// With no token in the folder the app opens on the sign-in window, and with nothing typed
        /// the Log In button is disabled. The login-items file holding "enabled" shows that
        /// starting also registers the app to launch at login.
        /// </summary>
        [Fact]
        public void StartShowsTheSignInWindowAndQuitsFromTheStatusMenu()
        {
            using var app = new AppRun();
            string output = app.Run("show\nmenu Quit\n");
            Assert.Contains("window LoginWindowController: LoginViewController", output);
            Assert.Contains("_emailTextField NSTextField", output);
            Assert.Contains("_hidePasswordTextField NSSecureTextField", output);
            Assert.Contains("Log In NSButton title=\"Log In\" state=Off hidden=false enabled=false", output);
            Assert.Contains("_configureProxyButton", output);
            Assert.Contains("Start free trial", output);
            Assert.Contains("enabled", File.ReadAllText(Path.Combine(app.Folder, "login-items")));
            Assert.DoesNotContain("> quit", output); // Quit ended the app before the quit the run adds
        }

        /// <summary>
        /// The first show follows typing an address with no dot after the @, where the validate
        /// button stays hidden. shows[1] also covers the wrong-password sign-in that follows, and
        /// shows[2] starts with the show after that failure. The correct sign-in then opens the
        /// router view.
        /// </summary>
        [Fact]
        public void SignInChecksTheAddressAndOpensTheRouterWithTheTeams()
        {
            using var app = new AppRun();
            string output = app.Run("type _emailTextField user@example\nshow\n" + AppRun.SignIn("user@example.com", "wrong") + "show\n" +
                AppRun.SignIn("user@example.com", "secret") + "show\nmenu\nmenu Office Team\nmenu\n");
            string[] shows = output.Split("> show");
            Assert.Contains("_buttonEmailValidate NSButton title=\"\\uF128\" state=Off hidden=true", shows[1]);
            Assert.Contains("_errorMessageLabel NSTextField text=\"The e-mail or password is incorrect.\" hidden=false", shows[2]);
            Assert.Contains("LoginResultStateValueTransforer = \"Failed\"", shows[2]);
            Assert.Contains("window LoginWindowController: RouterViewController", output);
            // Splitting on the menu command gives the menu as listed before the choice ([0]) and
            // everything printed after it ([1]). The choice is then kept in the defaults file as
            // DefaultTeamId 12.
            Assert.Contains("Home Team state=On", output.Split("> menu Office Team")[0]);
            Assert.Contains("Office Team state=On", output.Split("> menu Office Team")[1]);
            Assert.Contains("\"DefaultTeamId\": 12", app.Defaults);
        }

        /// <summary>
        /// Two runs share the folder. The first only signs in and quits, leaving the token file, so
        /// the second process starts straight on the router view. Sign Out must delete that token
        /// and return to the sign-in window.
        /// </summary>
        [Fact]
        public void KeptTokenOpensTheRouterAndSignOutShowsTheSignInWindow()
        {
            using var app = new AppRun();
            app.Run(AppRun.SignIn("user@example.com", "secret"));
            string output = app.Run("show\nmenu Manage Account\nmenu User Guide\nmenu Sign Out\nshow\n");
            // Manage Account opens the ManageAccountUrl that AppRun wrote into defaults.json,
            // which is the server's /account address.
            Assert.Contains("open " + app.Url + "/account", output);
            Assert.Contains("/guide", output);
            Assert.Contains("RouterViewController", output.Split("> menu Sign Out")[0]);
            Assert.Contains("window LoginWindowController: LoginViewController", output.Split("> menu Sign Out")[1]);
            Assert.False(File.Exists(Path.Combine(app.Folder, "token")));
        }

        /// <summary>
        /// Revealing the password copies the secure field's text into the plain field and hides the
        /// secure one, so neither loses the typed value.
        /// </summary>
        [Fact]
        public void ShowingThePasswordKeepsItsText()
        {
            using var app = new AppRun();
            string output = app.Run("type _hidePasswordTextField secret\nclick _showPasswordButton\nshow\n");
            Assert.Contains("_showPasswordTextField NSTextField text=\"secret\" hidden=false", output);
            Assert.Contains("_hidePasswordTextField NSSecureTextField text=\"secret\" hidden=true", output);
        }

        /// <summary>
        /// One run saves port 3128, then reopens the dialog, types port 9 and cancels, so the
        /// defaults must still hold 3128. A second run reopens the dialog to check that the saved
        /// host is loaded back into it.
        /// </summary>
        [Fact]
        public void ProxySettingsAreKeptOnSaveAndLeftOnCancel()
        {
            using var app = new AppRun();
            app.Run("click Configure proxy\ntype proxyHttp proxy.local\ntype proxyPort 3128\nclick Save\nclick Configure proxy\ntype proxyPort 9\nclick Cancel\n");
            Assert.Contains("\"ProxyPort\": \"3128\"", app.Defaults);
            Assert.Contains("ItsProxyHttp = \"proxy.local\"", app.Run("click Configure proxy\nshow\n"));
        }

        /// <summary>
        /// The device file's connected network (channel 36, rssi -48, WPA2) gives a 5.0 Ghz band, a
        /// secure network and a good signal. The file is then rewritten between runs to channel 11,
        /// rssi -80 and WEP, and each of the three values must flip.
        /// </summary>
        [Fact]
        public void StatisticsShowTheConnectedNetworkAgainstTheTeamSettings()
        {
            using var app = new AppRun();
            string output = app.Run(AppRun.SignIn("user@example.com", "secret") + "show\n");
            Assert.Contains("ssid NSTextField text=\"HomeNet\"", output);
            Assert.Contains("band NSTextField text=\"5.0 Ghz\"", output);
            Assert.Contains("ItsIsWiFiSecure = Yes", output);
            Assert.Contains("ItsIsGoodSignalStrength = Yes", output);
            // Replace only takes effect if this text matches device.json exactly, spacing
            // included. A mismatch leaves the file unchanged, and the later asserts fail.
            File.WriteAllText(app.DeviceFile, File.ReadAllText(app.DeviceFile).Replace(
                "\"rssi\": -48, \"noise\": -92, \"channel\": 36, \"transmitRate\": 866.7, \"security\": \"WPA2 Personal\"",
                "\"rssi\": -80, \"noise\": -92, \"channel\": 11, \"transmitRate\": 54, \"security\": \"WEP\""));
            // The sleep gives the restarted app time to read the new device values before show
            // prints them.
            output = app.Run("sleep 2\nshow\n");
            Assert.Contains("band NSTextField text=\"2.4 Ghz\"", output);
            Assert.Contains("ItsIsWiFiSecure = No", output);
            Assert.Contains("ItsIsGoodSignalStrength = No", output);
        }

        /// <summary>
        /// Subscribe gives the account a paid Signifi subscription on the server before sign-in, so
        /// Run scan starts the audit steps rather than the subscription offer. The script picks the
        /// activities, adds a room named Kitchen, then takes a snapshot and waits eight seconds for
        /// the checks before show.
        /// </summary>
        [Fact]
        public void PaidAuditRunsEveryCheckAndReachesTheStatistics()
        {
            using var app = new AppRun();
            app.Subscribe("user@example.com");
            string output = app.Run(AppRun.SignIn("user@example.com", "secret") + "click Run scan\nclick Get started\n" +
                "click _networkActivitiesWebBrowserButton\nclick Next\nclick Add a room\ntype _createNewRoomTextField Kitchen\nclick Done\n" +
                "click Take snapshot\nsleep 8\nshow\nclick _doneScanningButton\nshow\n");
            // The gateway address is the router taken from the device file. The upload figure
            // varies from run to run, so only its shape is matched with a regex.
            Assert.Contains("ItsGatewayCheckDetails.ItsSubString = \"Gateway IP address: 127.0.0.1\"", output);
            Assert.Contains("ItsWebsitesCheckDetails.ItsSubString = \"localhost, 127.0.0.1\"", output);
            Assert.Contains("ItsWifiSignalCheckDetails.ItsSubString = \"Signal quality 100% (-50 dBm)\"", output);
            Assert.Matches("ItsUploadCheckDetails.ItsSubString = \"Upload [0-9.]+ Mbps", output);
            Assert.Contains("summaryHeader NSTextField text=\"Scan complete\\n for Kitchen\"", output);
            // Only the text after Done scanning is searched, so the bandwidth verdict must show on
            // the statistics view reached after the audit.
            Assert.Contains("ItsIsBandwidthSufficientForEmailBowsing = Yes", output.Split("> click _doneScanningButton")[1]);
            // The finished audit is saved with its room name under the DRANETO_DATA_DIR folder
            // that AppRun sets.
            Assert.Contains("Kitchen", File.ReadAllText(Path.Combine(app.Folder, "data", "audits.json")));
        }

        /// <summary>
        /// Uses the Run overload with a callback. After sign-in the process waits at "sleep 0"
        /// while the device file's "connected" entry is renamed, so the running app sees no
        /// connected network. Run scan then shows the No Wi-Fi box, and Back to statistics returns
        /// to the statistics controller.
        /// </summary>
        [Fact]
        public void PaidAuditWithoutWiFiShowsTheNoWiFiPageAndGoesBackToTheStatistics()
        {
            using var app = new AppRun();
            app.Subscribe("user@example.com");
            string[] output = app.Run(AppRun.SignIn("user@example.com", "secret"),
                () => File.WriteAllText(app.DeviceFile, File.ReadAllText(app.DeviceFile).Replace("\"connected\"", "\"lastConnected\"")),
                "sleep 2\nclick Run scan\nshow\nclick Back to statistics\nshow\n").Split("> click Back to statistics");
            Assert.Contains("_noWiFiBoxView NSBox title=\"No Wi-Fi\" hidden=false", output[0]);
            Assert.Contains("controller StatsViewController", output[1]);
        }

        [Fact]
        public void SubscriberNeverAskedChoosesAnonymousStatistics()
        {
            using var app = new AppRun();
            app.Subscribe("user@example.com");
            string output = app.Run(AppRun.SignIn("user@example.com", "secret") + "show\nclick I agree\nshow\n");
            Assert.Contains("ItsShowAnonymousPermissionBannerFlag = True", output.Split("> click I agree")[0]);
            Assert.Contains("ItsShowAnonymousPermissionBannerFlag = False", output.Split("> click I agree")[1]);
            Assert.Contains("\"confirmedOptIn\": true", app.Defaults);
        }

        /// <summary>
        /// Without Subscribe the account is unpaid, so Run scan shows the subscription banner and
        /// page in place of the audit. Remind me later hides the banner.
        /// </summary>
        [Fact]
        public void UnpaidScanRequestShowsTheSubscriptionBannerAndPage()
        {
            using var app = new AppRun();
            string output = app.Run(AppRun.SignIn("user@example.com", "secret") + "click Run scan\nshow\nclick Remind me later\nshow\n");
            Assert.Contains("ItsShowBannerFlag = True", output.Split("> click Remind me later")[0]);
            Assert.Contains("UnsubscriberPage.IsVisible = True", output);
            Assert.Contains("ItsShowBannerFlag = False", output.Split("> click Remind me later")[1]);
        }

        /// <summary>
        /// The first run completes an audit for Kitchen and quits. The second run starts on the
        /// kept token and data, so the statistics hide the no-audit text, the room box offers the
        /// one saved room, and the last audit's upload speed is loaded back.
        /// </summary>
        [Fact]
        public void AfterARestartTheSiteOffersItsRoomsAndShowsItsLastAudit()
        {
            using var app = new AppRun();
            app.Subscribe("user@example.com");
            app.Run(AppRun.SignIn("user@example.com", "secret") + "click Run scan\nclick Get started\nclick _networkActivitiesWebBrowserButton\nclick Next\n" +
                "click Add a room\ntype _createNewRoomTextField Kitchen\nclick Done\nclick Take snapshot\nsleep 8\nclick _doneScanningButton\n");
            // The sleep leaves time for the saved site and audits to load before show prints them.
            string output = app.Run("sleep 2\nshow\nclick Run scan\nshow\n");
            Assert.Contains("noAudit NSTextField text=\"Run a scan to see what your Wi-Fi allows.\" hidden=true", output.Split("> click Run scan")[0]);
            Assert.Contains("_roomSelectionCombobox NSComboBox text=\"Kitchen\" selected=0 items=1", output);
            Assert.Matches("LastAuditReport.ItsAvailableBandwidth.ItsUploadSpeed = \"[0-9.]+\"", output);
        }

        /// <summary>
        /// An admin account starts on site type selection. Choosing At work saves a site map for
        /// the connected HomeNet with a single room named WORK, then moves on to the audit.
        /// </summary>
        [Fact]
        public void ChoosingWorkSavesTheSiteMapOfTheConnectedNetwork()
        {
            using var app = new AppRun();
            string output = app.Run(AppRun.SignIn("admin@example.com", "admin123") + "show\nclick At work\nclick Next\nshow\n");
            Assert.Contains("controller SelectSiteTypeViewController", output.Split("> click At work")[0]);
            Assert.Contains("controller AuditViewController", output.Split("> click Next")[1]);
            string siteMaps = File.ReadAllText(Path.Combine(app.Folder, "data", "sitemaps.json"));
            Assert.Contains("\"ItsSsid\": \"HomeNet\"", siteMaps);
            Assert.Contains("\"ItsRoomName\": \"WORK\"", siteMaps);

            // A second AppRun puts an empty file where the data directory goes, so the site map
            // cannot be written. The app shows an alert and stays on site type selection.
            using var unsaved = new AppRun();
            File.WriteAllText(Path.Combine(unsaved.Folder, "data"), "");
            output = unsaved.Run(AppRun.SignIn("admin@example.com", "admin123") + "click At work\nclick Next\nshow\n");
            // The alert ends with the error message, which varies, so only its start is matched.
            Assert.Contains("alert Failed to save your site: ", output);
            Assert.Contains("controller SelectSiteTypeViewController", output.Split("> click Next")[1]);
        }

        /// <summary>
        /// After a first run on HomeNet, the device file is switched to CafeGuest with another
        /// BSSID, signal and channel. Choosing At home on that network then asks to replace the
        /// home site, and Confirm saves a site map for CafeGuest and opens the audit.
        /// </summary>
        [Fact]
        public void HomeOnAnotherNetworkAsksToReplaceTheHomeSite()
        {
            using var app = new AppRun();
            app.Run(AppRun.SignIn("user@example.com", "secret"));
            File.WriteAllText(app.DeviceFile, File.ReadAllText(app.DeviceFile).Replace("\"ssid\": \"HomeNet\", \"bssid\": \"a0:b1:c2:d3:e4:01\", \"rssi\": -48, \"noise\": -92, \"channel\": 36, \"transmitRate\"",
                "\"ssid\": \"CafeGuest\", \"bssid\": \"3c:4d:5e:6f:70:81\", \"rssi\": -60, \"noise\": -92, \"channel\": 11, \"transmitRate\""));
            string output = app.Run("sleep 2\nclick At home\nclick Next\nshow\nclick Confirm\nsleep 2\nshow\n");
            Assert.Contains("_replaceHomeSiteConfirmationBoxView NSBox title=\"Replace your home site\" hidden=false", output);
            Assert.Contains("controller AuditViewController", output.Split("> click Confirm")[1]);
            Assert.Contains("CafeGuest", File.ReadAllText(Path.Combine(app.Folder, "data", "sitemaps.json")));

            // The second case edits only CloudUrl, the one URL in defaults.json with a slash
            // before its closing quote. Sign-in still reaches the server, but creating the home
            // site in the cloud fails and the banner reports the error.
            using var offline = new AppRun();
            File.WriteAllText(Path.Combine(offline.Folder, "defaults.json"), offline.Defaults.Replace(offline.Url + "/\"", "http://127.0.0.1:9/\""));
            output = offline.Run(AppRun.SignIn("admin@example.com", "admin123") + "click At home\nclick Next\nsleep 2\nshow\n");
            Assert.Contains("ItsBannerMessage = \"Your home site could not be made in the DraneTo cloud: ", output);
        }

        /// <summary>
        /// Setting the device file's location authorization to Denied makes sign-in stop on the
        /// location permission page. Three Nexts lead through its steps to site type selection, and
        /// index [3] is the output after the third Next.
        /// </summary>
        [Fact]
        public void DeniedLocationLeadsThroughTheStepsToSiteSelection()
        {
            using var app = new AppRun();
            File.WriteAllText(app.DeviceFile, File.ReadAllText(app.DeviceFile).Replace("AuthorizedAlways", "Denied"));
            string output = app.Run(AppRun.SignIn("admin@example.com", "admin123") + "show\nclick Get location permission\nclick Next\nclick Next\nclick Next\nshow\n");
            Assert.Contains("controller LocationPermissionViewController", output.Split("> click Get location permission")[0]);
            Assert.Contains("controller SelectSiteTypeViewController", output.Split("> click Next")[3]);

            // With the data path blocked by a file, the site save at the last step fails. The
            // alert shows and the app stays on the location permission page.
            using var unsaved = new AppRun();
            File.WriteAllText(unsaved.DeviceFile, File.ReadAllText(unsaved.DeviceFile).Replace("AuthorizedAlways", "Denied"));
            File.WriteAllText(Path.Combine(unsaved.Folder, "data"), "");
            output = unsaved.Run(AppRun.SignIn("user@example.com", "secret") + "click Get location permission\nclick Next\nclick Next\nclick Next\nshow\n");
            Assert.Contains("alert Failed to save your site: ", output);
            Assert.Contains("controller LocationPermissionViewController", output.Split("> click Next")[3]);
        }

        /// <summary>
        /// About shows the admin's name with no team name. Check for Updates reads the appcast at
        /// the DRANETO_SUFEEDURL that AppRun points at the server, and the check finishes before
        /// the menu command returns, so its line follows that command's echo. The newest item there
        /// is 1.5.0, against the app's 1.4.0.
        /// </summary>
        [Fact]
        public void AboutShowsTheUserAndTheUpdateCheckFindsTheNewerVersion()
        {
            using var app = new AppRun();
            string output = app.Run(AppRun.SignIn("admin@example.com", "admin123") + "menu About\nshow\nmenu Check for Updates…\n");
            Assert.Contains("ItsUserName = \"Alex Admin\"", output);
            Assert.Contains("ItsShowTeamNameFlag = False", output);
            Assert.Contains("ItsApplicationVersionString = \"Version 1.4.0\"", output);
            Assert.Contains("update: version 1.5.0 is available (this is 1.4.0)", output.Split("> menu Check for Updates…")[1]);
        }
    }
}
