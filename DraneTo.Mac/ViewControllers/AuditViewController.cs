/*
 * Runs a Cocoa view controller that takes the user through a Wi-Fi audit: choosing network
 * activities, picking or creating a room, running a network snapshot and showing the result of
 * each check. Navigation works as a stage machine. Most transitions publish a
 * NetworkCheckStageEvent, whose handler assigns ItsNetworkCheckStage, and that setter maps the
 * stage to a page object through CurrentAuditPage by toggling IsVisible. Aggregator messages about
 * connectivity, site initialization, bandwidth, location permission and scan requests feed the
 * same decisions, mostly through TransitionWiFiState. Exported properties raise key-value change
 * notifications, including for derived keys, so bindings refresh, and several setters marshal to
 * the main thread. Imported services can be used only after OnImportsSatisfied, which reads the
 * initial subscription and connection state and subscribes to events.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using RalnoVan.Infrastructure.Events;
using RalnoVan.Infrastructure.Mac.Helpers;
using RalnoVan.Networking.Models;
using RalnoVan.Provisioning.Models;
using RalnoVan.DraneTo.Cloud.Interfaces;
using RalnoVan.DraneTo.Cloud.Models;
using RalnoVan.DraneTo.Shared;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.DraneTo.Shared.Interfaces;
using RalnoVan.DraneTo.Shared.Models;
using RalnoVan.WiFi.Core.Interfaces;
using RalnoVan.WiFiAnalytics.Events;
using RalnoVan.WiFiScanner.Mac.Events;
using DraneTo.Mac.Helpers;
using DraneTo.Mac.Models;
using DraneTo.Mac.Controllers;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CoreLocation;
using RalnoVan.Infrastructure.Interfaces;
using SharedUtilities = RalnoVan.DraneTo.Shared.Helpers.Utilities;

namespace DraneTo.Mac
{
    [Register("AuditViewController")]
    public partial class AuditViewController : BaseViewController, IPartImportsSatisfiedNotification
    {
        #region Private Variables

        #region Constants

        private const int CheckingPageItemSpacing = 20;
        /// <summary>
        /// Origin offset, in points, of every page box frame built by
        /// SetViewFramesToMatchViewController, so each box starts at (20, 20).
        /// </summary>
        private const int CheckingPageSpacing = 20;
        /// <summary>
        /// Together with WindowWidth this gives every page box a 560-wide, 680-high frame. All
        /// pages share one rectangle and differ only in visibility.
        /// </summary>
        private const int WindowHeight = 680;
        private const int WindowWidth = 560;
        private const int _NetworkActivityMouseMovedOffset = 70;
        const int _titleSpacer = 50;
        private const int _minimumTextSpacer = 50;
        private const double _lowThreshold = 0.50;
        private const int _preSignalPopUpOffset = 500;
        private const int _defaultPopUpIndex = 1;
        /// <summary>
        /// Origin of the spinner frame built in InitializeProgressIndicator; with the side length
        /// below it is a 32-point square at (264, 324).
        /// </summary>
        private const int _progressIndicatorXposition = 264;
        private const int _progressIndicatorYposition = 324;
        private const int _progressIndicatorHeightWidth = 32;
        /// <summary>
        /// Seconds between progress timer ticks. Each tick adds 0.5 to a value kept below 100, so
        /// the value wraps after 200 ticks, about two seconds.
        /// </summary>
        private const double _timerInterval = 0.01;
        /// <summary>
        /// Signal quality must be strictly above this for the signal check to pass, so a quality of
        /// exactly 50 is shown as a warning.
        /// </summary>
        private const int _signalQualityThreshold = 50;

        #endregion

        #region ConfigurationSettings

        /// <summary>
        /// These services are filled in by composition and are null until then, so only code
        /// reached after OnImportsSatisfied may use them. The audit service provides site type,
        /// rooms, snapshots and every check reading.
        /// </summary>
        [Import] private IWiFiAuditService ItsWifiConfigurationService;
        [Import] private IEventAggregator ItsEventAggregator;
        [Import] private IScannerService ItsScannerService;
        [Import] private IWiFiConnectionService ItsWiFiConnectionService;
        [Import] private IAuditSummaryService ItsAuditSummaryService;
        [Import] private UserInfoHandler ItsUserInfoHandler;
        [Import] private ISiteMapService ItsSiteMapService;
        [Import] private IUserAppSettingsService ItsUserAppSettingsService;
        [Import] private IAppSettingsAccessor ItsAppSettingsAccessor;

        /// <summary>
        /// Check rows for the scanning page. InitializeListModels creates each one once and later
        /// code changes them in place, so bindings that captured a row keep seeing its updates.
        /// </summary>
        private MacNetworkCheckDetails _itsGatewayCheckDetails;
        private MacNetworkCheckDetails _itsInternetCheckDetails;
        private MacNetworkCheckDetails _itsWebsitesCheckDetails;
        private MacNetworkCheckDetails _itsWifiSignalCheckDetails;
        private MacNetworkCheckDetails _itsApCheckDetails;
        private MacNetworkCheckDetails _itsUploadCheckDetails;
        private MacNetworkCheckDetails _itsDownloadCheckDetails;
        /// <summary>
        /// Serves as the room combo box data source and also maps the selected index back to a
        /// Room, so a room added here must also be reloaded into the combo box.
        /// </summary>
        private RoomTypesDataSource _itsRoomTypesDataSource;

        #endregion

        #region Pages

        /// <summary>
        /// Marker objects for the cards. A card shows while its page's IsVisible is true, and
        /// CurrentAuditPage hides the previous page when it shows the next.
        /// </summary>
        private NSObjectBaseView _subscriberPage;
        private NSObjectBaseView _unsubscriberPage;
        private NSObjectBaseView _selectRoomPage;
        private NSObjectBaseView _addNewRoomPage;
        private NSObjectBaseView _networkActivitiesPage;
        private NSObjectBaseView _scanningPage;
        private NSObjectBaseView _summaryPage;
        private NSObjectBaseView _noWiFiPage;
        private NSObjectBaseView _welcomePage;

        #endregion

        #region Outlets

        /// <summary>
        /// Views connected from the interface file. They are null until the view loads, and
        /// DisposeOfOutlets releases and clears most of them.
        /// </summary>
        [Outlet] private NSBox _addNewRoomBoxView { get; set; }
        [Outlet] private NSButton _addNewRoomButton { get; set; }
        [Outlet] private NSBox _auditScanningBoxView { get; set; }
        [Outlet] private NSBox _auditSelectRoomBoxView { get; set; }
        [Outlet] private NSTextField _checkingCommonWebsiteIcon { get; set; }
        [Outlet] private NSTextField _checkingDownloadSpeed { get; set; }
        [Outlet] private NSTextField _checkingInternetIcon { get; set; }
        [Outlet] private NSTextField _checkingWifiSignalIcon { get; set; }
        [Outlet] private NSTextField _checkLocalGatewayIcon { get; set; }
        [Outlet] private NSTextField _createNewRoomTextField { get; set; }
        [Outlet] private NSButton _doneCreateNewRoomButton { get; set; }
        [Outlet] private NSButton _doneScanningButton { get; set; }
        [Outlet] private NSButton _learnMoreButton { get; set; }
        [Outlet] private NSBox _networkActivitiesBoxView { get; set; }
        [Outlet] private NSButton _networkActivitiesOnlineGamingButton { get; set; }
        [Outlet] private NSButton _networkActivitiesStreaming4kButton { get; set; }
        [Outlet] private NSButton _networkActivitiesStreamingHDButton { get; set; }
        [Outlet] private NSButton _networkActivitiesStreamingMusicButton { get; set; }
        [Outlet] private NSButton _networkActivitiesVideoConferenceButton { get; set; }
        [Outlet] private NSButton _networkActivitiesWebBrowserButton { get; set; }
        [Outlet] private NSBox _noWiFiBoxView { get; set; }
        [Outlet] private NSTextField _noWiFiIconTextField { get; set; }
        [Outlet] private NSComboBox _roomSelectionCombobox { get; set; }
        [Outlet] private NSTextField _draneToHomeIcon { get; set; }
        [Outlet] private NSTextField _draneToNotesIcon { get; set; }
        [Outlet] private SecondaryTextField _singnifiAgentNoSubscriptionIcon { get; set; }
        [Outlet] private NSButton _snapshotIconButton { get; set; }
        [Outlet] private NSBox _subscriberBoxView { get; set; }
        [Outlet] private NSBox _unsubscriberBoxView { get; set; }
        [Outlet] private NSBox _welcomeBoxView { get; set; }
        [Outlet] private SecondaryTextField _welcomePageIconTextField { get; set; }

        #endregion

        #region Source Of Truth

        /// <summary>
        /// Last value received through UpdatedMinBandwidthEvent. Its speeds are the pass thresholds
        /// for the upload and download checks, and it is saved into each audit result.
        /// </summary>
        private Bandwidth _itsMinRequiredBandwidth;
        private double? _itsDownloadSpeed;
        private double? _itsUploadSpeed;
        private int? _itsNetworkRssi;
        /// <summary>
        /// Current stage of the audit flow; the stage alone picks the visible page in
        /// TransitionToStageDuringScanning.
        /// </summary>
        private NetworkCheckStage _itsNetworkCheckStage;
        private NetworkCheckStage _itsPreviousNetworkCheckStage;
        private AuditReportMac _itsAuditReportData;
        private bool _itsIsSignifiSubscriberFlag;
        private bool _itsIsSiteInitializedFlag;
        /// <summary>
        /// Running count of checked activity buttons. It moves by one per click in
        /// ChangeEnabledStatusOfNetworkActivitiesButton and returns to zero in
        /// ResetUserSelectedNetworkActivities.
        /// </summary>
        private int _itsNumberOfChosenNetworkActivities;
        private bool _itsSnapshotInProgress;
        private bool _itsIsScanComplete;
        private string _itsHomeSiteIssuesFoundMessage;
        private bool _itsCreateRoomButtonEnable;
        private bool _itsAuditFailedFlag;
        private NSProgressIndicator _progressIndicator;
        private NSTimer _updateTimer;
        private bool _itsRescanLocationLoaderStarted;
        private Room _itsSelectedRoom;
        /// <summary>
        /// A new source is created for each snapshot, and ReturnToSelectRoomPage cancels it to stop
        /// a scan in progress.
        /// </summary>
        private CancellationTokenSource _snapshotInProgressTokenSource;
        /// <summary>
        /// Holds the seven check rows in display order.
        /// ResetTransientInformationInUnsubscribedState walks this list to clear earlier results
        /// before each snapshot.
        /// </summary>
        public ObservableCollection<MacNetworkCheckDetails> ItsNetworkCheckDetails { get; private set; }

        private string _itsSiteName;

        public string ItsSiteName
        {
            get { return _itsSiteName; }
            set
            {
                if (value == _itsSiteName) return;
                _itsSiteName = value;
            }
        }

        /// <summary>
        /// This setter and the plain ones below skip equal values but raise no key-value
        /// notifications, so bindings do not see these changes.
        /// </summary>
        public int? ItsNetworkRssi 
        { 
            get { return _itsNetworkRssi; } 
            set 
            {
                if (value == _itsNetworkRssi) return;
                _itsNetworkRssi = value;
            }
        }

        public double? ItsUploadSpeed
        {
            get { return _itsUploadSpeed; }
            set
            {
                if (value == _itsUploadSpeed) return;
                _itsUploadSpeed = value;
            }
        }

        public double? ItsDownloadSpeed
        {
            get { return _itsDownloadSpeed; }
            set 
            {
                if (value == _itsDownloadSpeed) return;
                _itsDownloadSpeed = value;
            }
        }

        public Bandwidth ItsMinRequiredBandwidth
        {
            get { return _itsMinRequiredBandwidth; }
            set
            {
                if (value == _itsMinRequiredBandwidth) return;
                _itsMinRequiredBandwidth = value;
            }
        }

        /// <summary>
        /// Set in OnImportsSatisfied from the audit service. It decides between the unsubscriber
        /// page and the audit flow in DetermineFirstScreen, OnScanRequestReceived and
        /// OnConnectionDetailsUpdated.
        /// </summary>
        public bool ItsIsSignifiSubscriberFlag
        {
            get { return _itsIsSignifiSubscriberFlag; }
            set
            {
                _itsIsSignifiSubscriberFlag = value;
            }
        }

        /// <summary>
        /// The equality check reads the stored stage on the caller's thread. The assignment and
        /// page switch run on the main thread because they change views.
        /// </summary>
        public NetworkCheckStage ItsNetworkCheckStage
        {
            get { return _itsNetworkCheckStage; }
            set
            {
                // Assigning the current stage again does nothing, so republishing the same stage
                // does not refresh the page.
                if (_itsNetworkCheckStage == value) return;

                InvokeOnMainThread(() =>
                {
                    _itsNetworkCheckStage = value;
                    TransitionToStageDuringScanning(_itsNetworkCheckStage);
                });
            }
        }

        private bool _itsHasWiFiConnection;

        /// <summary>
        /// Exported so bindings can watch connectivity. The change test runs before the main-thread
        /// hop, and the notifications wrap the store.
        /// </summary>
        [Export("ItsHasWiFiConnectionFlag")]
        public bool ItsHasWiFiConnectionFlag
        {
            get { return _itsHasWiFiConnection; }
            set
            {
                if (value == _itsHasWiFiConnection) return;
                InvokeOnMainThread(() =>
                {
                    WillChangeValue("ItsHasWiFiConnectionFlag");
                    _itsHasWiFiConnection = value;
                    DidChangeValue("ItsHasWiFiConnectionFlag");
                });
            }
        }

        /// <summary>
        /// Current View Pages that back the cards contained in this ViewController
        /// </summary>
        [Export("SubscriberPage")]
        public NSObjectBaseView SubscriberPage
        {
            get { return _subscriberPage; }
            set
            {
                WillChangeValue("SubscriberPage");
                _subscriberPage = value;
                DidChangeValue("SubscriberPage");
            }
        }

        [Export("UnsubscriberPage")]
        public NSObjectBaseView UnsubscriberPage
        {
            get { return _unsubscriberPage; }
            set
            {
                WillChangeValue("UnsubscriberPage");
                _unsubscriberPage = value;
                DidChangeValue("UnsubscriberPage");
            }
        }

        [Export("WelcomePage")]
        public NSObjectBaseView WelcomePage
        {
            get => _welcomePage;
            set
            {
                WillChangeValue(nameof(WelcomePage));
                _welcomePage = value;
                DidChangeValue(nameof(WelcomePage));
            }
        }

        [Export("SelectRoomPage")]
        public NSObjectBaseView SelectRoomPage
        {
            get { return _selectRoomPage; }
            set
            {
                WillChangeValue("SelectRoomPage");
                _selectRoomPage = value;
                DidChangeValue("SelectRoomPage");
            }
        }

        [Export("AddNewRoomPage")]
        public NSObjectBaseView AddNewRoomPage
        {
            get { return _addNewRoomPage; }
            set
            {
                WillChangeValue("AddNewRoomPage");
                _addNewRoomPage = value;
                DidChangeValue("AddNewRoomPage");
            }
        }

        [Export("NetworkActivitiesPage")]
        public NSObjectBaseView NetworkActivitiesPage
        {
            get { return _networkActivitiesPage; }
            set
            {
                WillChangeValue("NetworkActivitiesPage");
                _networkActivitiesPage = value;
                DidChangeValue("NetworkActivitiesPage");
            }
        }

        [Export("ScanningPage")]
        public NSObjectBaseView ScanningPage
        {
            get { return _scanningPage; }
            set
            {
                WillChangeValue("ScanningPage");
                _scanningPage = value;
                DidChangeValue("ScanningPage");
            }
        }

        [Export("SummaryPage")]
        public NSObjectBaseView SummaryPage
        {
            get { return _summaryPage; }
            set
            {
                WillChangeValue("SummaryPage");
                _summaryPage = value;
                DidChangeValue("SummaryPage");
            }
        }

        [Export("NoWiFiPage")]
        public NSObjectBaseView NoWiFiPage
        {
            get { return _noWiFiPage; }
            set
            {
                WillChangeValue("NoWiFiPage");
                _noWiFiPage = value;
                DidChangeValue("NoWiFiPage");
            }
        }

        private NSObjectBaseView _currentAuditPage;

        public NSObjectBaseView CurrentAuditPage
        {
            get { return _currentAuditPage; }
            set
            {
                // The setter ignores the assignment while the field is null, which is before
                // InitializeViewPages, or when the same page is given again. A null value would
                // fail on IsVisible. The old page is hidden and DidChangeCurrentPage sees both
                // pages before the field changes.
                if (_currentAuditPage == null || _currentAuditPage == value) return;
                _currentAuditPage.IsVisible = false;
                DidChangeCurrentPage(_currentAuditPage, value);
                _currentAuditPage = value;
                _currentAuditPage.IsVisible = true;
            }
        }

        /// <summary>
        /// Exported check rows let the interface bind each row by key. The setters raise change
        /// notifications around the swap, but the rows are normally changed in place.
        /// </summary>
        [Export("ItsInternetCheckDetails")]
        public MacNetworkCheckDetails ItsInternetCheckDetails
        {
            get => _itsInternetCheckDetails;
            set
            {
                WillChangeValue(nameof(ItsInternetCheckDetails));
                _itsInternetCheckDetails = value;
                DidChangeValue(nameof(ItsInternetCheckDetails));
            }
        }

        [Export("ItsWebsitesCheckDetails")]
        public MacNetworkCheckDetails ItsWebsitesCheckDetails
        {
            get => _itsWebsitesCheckDetails;
            set
            {
                WillChangeValue(nameof(ItsWebsitesCheckDetails));
                _itsWebsitesCheckDetails = value;
                DidChangeValue(nameof(ItsWebsitesCheckDetails));
            }
        }

        [Export("ItsGatewayCheckDetails")]
        public MacNetworkCheckDetails ItsGatewayCheckDetails
        {
            get => _itsGatewayCheckDetails;
            set
            {
                WillChangeValue(nameof(ItsGatewayCheckDetails));
                _itsGatewayCheckDetails = value;
                DidChangeValue(nameof(ItsGatewayCheckDetails));
            }
        }

        [Export("ItsWifiSignalCheckDetails")]
        public MacNetworkCheckDetails ItsWifiSignalCheckDetails
        {
            get => _itsWifiSignalCheckDetails;
            set
            {
                WillChangeValue(nameof(ItsWifiSignalCheckDetails));
                _itsWifiSignalCheckDetails = value;
                DidChangeValue(nameof(ItsWifiSignalCheckDetails));
            }
        }

        [Export("ItsApCheckDetails")]
        public MacNetworkCheckDetails ItsApCheckDetails
        {
            get => _itsApCheckDetails;
            set
            {
                WillChangeValue(nameof(ItsApCheckDetails));
                _itsApCheckDetails = value;
                DidChangeValue(nameof(ItsApCheckDetails));
            }
        }

        [Export("ItsUploadCheckDetails")]
        public MacNetworkCheckDetails ItsUploadCheckDetails
        {
            get => _itsUploadCheckDetails;
            set
            {
                WillChangeValue(nameof(ItsUploadCheckDetails));
                _itsUploadCheckDetails = value;
                DidChangeValue(nameof(ItsUploadCheckDetails));
            }
        }

        [Export("ItsDownloadCheckDetails")]
        public MacNetworkCheckDetails ItsDownloadCheckDetails
        {
            get => _itsDownloadCheckDetails;
            set
            {
                WillChangeValue(nameof(ItsDownloadCheckDetails));
                _itsDownloadCheckDetails = value;
                DidChangeValue(nameof(ItsDownloadCheckDetails));
            }
        }

        [Export("IsScanComplete")]
        public bool IsScanComplete
        {
            get => _itsIsScanComplete;
            set
            {
                // Also announces the three derived keys that read IsScanComplete, so the header
                // text and both summary sections refresh together on the main thread.
                InvokeOnMainThread(() =>
                {
                    WillChangeValue(nameof(IsScanComplete));
                    WillChangeValue(nameof(ItsScanPageHeaderText));
                    WillChangeValue(nameof(ItsIsShowHomeSiteIssues));
                    WillChangeValue(nameof(ItsIsShowNonHomeSiteDataUploadInformation));

                    _itsIsScanComplete = value;

                    DidChangeValue(nameof(IsScanComplete));
                    DidChangeValue(nameof(ItsScanPageHeaderText));
                    DidChangeValue(nameof(ItsIsShowHomeSiteIssues));
                    DidChangeValue(nameof(ItsIsShowNonHomeSiteDataUploadInformation));
                });
            }
        }

        [Export("ItsScanPageHeaderText")]
        public string ItsScanPageHeaderText
        {
            get
            {
                // The format takes one argument. For a home site with room "Kitchen" the argument
                // is a line break, the localized "For" word and "Kitchen". For any other site
                // type, or a null one, it is empty.
                var format = IsScanComplete ? Resource.ScanCompleteHeader : Resource.ScanNowHeader;
                var siteModifier = ItsSiteType == SiteType.HOME ?
                    $"\n {Resource.For} {ItsSelectedRoom?.ItsRoomName}" :
                    "";
                return string.Format(format, siteModifier);
            }
        }

        [Export("MGWarningIcon")]
        public NSAttributedString MGWarningIcon
        {
            // Icon glyphs come from the icon font through Utilities.GetFontAttributedText at fixed
            // point sizes: 17 for the warning icon and 26 for the information icon.
            get { return Utilities.GetFontAttributedText(Resource.MGWarningIcon, 17); }
        }

        [Export("MGInformationIcon")]
        public NSAttributedString MGInformationIcon
        {
            get { return Utilities.GetFontAttributedText(Resource.RalnovanFontInfoCircleIcon, 26); }
        }

        [Export("RalnovanFontIcon")]
        public NSFont RalnovanFont
        {
            get { return NSFont.FromFontName("Ralnovan", 17); }
        }

        [Export("LastAuditReport")]
        public AuditReportMac LastAuditReport
        {
            get => _itsAuditReportData;
            set
            {
                // ItsHasRunAuditFlag is derived from the report's site id, so it is announced with
                // every report change.
                WillChangeValue(nameof(LastAuditReport));
                WillChangeValue(nameof(ItsHasRunAuditFlag));
                _itsAuditReportData = value;
                DidChangeValue(nameof(LastAuditReport));
                DidChangeValue(nameof(ItsHasRunAuditFlag));
            }
        }

        [Export("ItsIsSiteInitializedFlag")]
        public bool ItsIsSiteInitializedFlag
        {
            get => _itsIsSiteInitializedFlag;
            set
            {
                // The dependent keys are announced only on a real change. After the store, the
                // Welcome stage is published so the first screen can be chosen again.
                if (_itsIsSiteInitializedFlag == value)
                    return;

                WillChangeValue(nameof(ItsIsSiteInitializedFlag));
                WillChangeValue(nameof(ItsIsShowHomeSiteIssues));
                WillChangeValue(nameof(ItsIsShowNonHomeSiteDataUploadInformation));
                WillChangeValue(nameof(ItsShowViewIssuesButtonFlag));

                _itsIsSiteInitializedFlag = value;

                DidChangeValue(nameof(ItsIsSiteInitializedFlag));
                DidChangeValue(nameof(ItsIsShowHomeSiteIssues));
                DidChangeValue(nameof(ItsIsShowNonHomeSiteDataUploadInformation));
                DidChangeValue(nameof(ItsShowViewIssuesButtonFlag));

                // The stage setter acts on this only when the current stage is not already
                // Welcome.
                SetNetworkCheckStageToWelcome();
            }
        }

        /// <summary>
        /// True only after a finished scan on a home site.
        /// </summary>
        [Export("ItsIsShowHomeSiteIssues")]
        public bool ItsIsShowHomeSiteIssues => IsScanComplete && ItsCurrentSiteIsHomeSite;

        [Export("ItsIsShowNonHomeSiteDataUploadInformation")]
        public bool ItsIsShowNonHomeSiteDataUploadInformation =>
            IsScanComplete && ItsSiteType != null && ItsSiteType != SiteType.HOME;

        [Export("ItsCurrentSiteIsHomeSite")]
        public bool ItsCurrentSiteIsHomeSite => ItsSiteType == SiteType.HOME;

        /// <summary>
        /// Combines the failure flag with the home-site test; changes to ItsAuditFailedFlag raise
        /// no notification for this key.
        /// </summary>
        [Export("ItsShowViewIssuesButtonFlag")]
        public bool ItsShowViewIssuesButtonFlag => !ItsAuditFailedFlag && ItsCurrentSiteIsHomeSite;

        [Export("ItsHomeSiteIssuesFoundMessage")]
        public string ItsHomeSiteIssuesFoundMessage
        {
            get => _itsHomeSiteIssuesFoundMessage;
            set
            {
                InvokeOnMainThread(() =>
                {
                    // The equality check runs inside the main-thread block, so it compares against
                    // the value stored by any earlier hop.
                    if (_itsHomeSiteIssuesFoundMessage == value) return;
                    WillChangeValue(nameof(ItsHomeSiteIssuesFoundMessage));
                    _itsHomeSiteIssuesFoundMessage = value;
                    DidChangeValue(nameof(ItsHomeSiteIssuesFoundMessage));
                });
            }
        }

        [Export("ItsCreateRoomButtonEnable")]
        public bool ItsCreateRoomButtonEnable
        {
            get => _itsCreateRoomButtonEnable;
            set
            {
                WillChangeValue(nameof(ItsCreateRoomButtonEnable));
                _itsCreateRoomButtonEnable = value;
                DidChangeValue(nameof(ItsCreateRoomButtonEnable));
            }
        }

        /// <summary>
        /// Derived from the activity counter: true once at least one activity is checked.
        /// </summary>
        [Export("ItsNetworkActivitiesSelected")]
        public bool ItsNetworkActivitiesSelected => NumberOfChosenNetworkActivities >= 1;

        public int NumberOfChosenNetworkActivities
        {
            get => _itsNumberOfChosenNetworkActivities;
            set
            {
                WillChangeValue(nameof(NumberOfChosenNetworkActivities));
                _itsNumberOfChosenNetworkActivities = value;
                DidChangeValue(nameof(NumberOfChosenNetworkActivities));
            }
        }

        /// <summary>
        /// True when the last stored report carries a site id. StoreLastAuditMetricsDataFrom sets
        /// it to null when no earlier result is found.
        /// </summary>
        [Export("ItsHasRunAuditFlag")]
        public bool ItsHasRunAuditFlag => LastAuditReport?.ItsSiteId != null;

        [Export("ItsRescanLocationLoaderStarted")]
        public bool ItsRescanLocationLoaderStarted
        {
            get => _itsRescanLocationLoaderStarted;
            set
            {
                // Marshals to the main thread because bindings observe this key from the
                // interface.
                InvokeOnMainThread(() =>
                {
                    WillChangeValue(nameof(ItsRescanLocationLoaderStarted));
                    _itsRescanLocationLoaderStarted = value;
                    DidChangeValue(nameof(ItsRescanLocationLoaderStarted));
                });
            }
        }

        /// <summary>
        /// Null when the audit service is not imported yet or reports no site type. Comparisons
        /// below treat null as neither home nor non-home, so TransitionWiFiState does nothing in
        /// that case.
        /// </summary>
        public SiteType? ItsSiteType => ItsWifiConfigurationService?.ItsSiteType;

        /// <summary>
        /// Re-evaluated on every read from the service's stored activity levels, not from the
        /// button counter.
        /// </summary>
        public bool ItsUserNetworkActivitySelectedFlag => ItsNetworkActivitiesSet();
        public Room ItsSelectedRoom
        {
            get => _itsSelectedRoom;
            set
            {
                // Announces only ItsAuditRoomAvailable, which depends on whether a room is set.
                if (_itsSelectedRoom == value) return;
                WillChangeValue(nameof(ItsAuditRoomAvailable));
                _itsSelectedRoom = value;
                DidChangeValue(nameof(ItsAuditRoomAvailable));
            }
        }

        [Export("ItsAuditRoomAvailable")]
        public bool ItsAuditRoomAvailable => ItsSelectedRoom != null;

        public bool ItsAuditFailedFlag
        {
            get => _itsAuditFailedFlag;
            set
            {
                // Only a real change goes further. ShowOrHideAuditFailedBanner posts a banner when
                // the flag becomes true; clearing the flag posts nothing, and RetryAudit and
                // ViewWillDisappear remove that banner.
                if (value == _itsAuditFailedFlag) return;
                WillChangeValue(nameof(ItsAuditFailedFlag));
                _itsAuditFailedFlag = value;
                DidChangeValue(nameof(ItsAuditFailedFlag));
                ShowOrHideAuditFailedBanner();
            }
        }

        #endregion Source Of Truth

        #endregion Private Variables

        #region Constructors

        /// <summary>
        /// Runs when the native view controller is created and before composition fills the
        /// imports, so Initialize builds only local models and pages.
        /// </summary>
        public AuditViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        #endregion Constructors

        #region Lifecycle

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // Every page box is given the same frame on each appearance, because switching pages
            // only changes visibility.
            SetViewFramesToMatchViewController();
            LoadLocalizedStringsFromResourceFile();
            // Attached on each appearance and detached in ViewWillDisappear, so only one Changed
            // subscription is active while the view is visible.
            _createNewRoomTextField.Changed += OnCreateNewRoomNameChanged;       
            // The data source is assigned here rather than at load; _itsRoomTypesDataSource
            // already exists from Initialize.
            _roomSelectionCombobox.DataSource = _itsRoomTypesDataSource;
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Builds the spinner once per load. AddProgressIndicator and RemoveProgressIndicator
            // rely on it being non-null.
            InitializeProgressIndicator();
            // Attached once per load and detached in Dispose.
            _roomSelectionCombobox.SelectionChanged += OnSelectRoomPageComboBoxSelectionChanged;
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            _createNewRoomTextField.Changed -= OnCreateNewRoomNameChanged;
            // Leaving the view resets the stage to Welcome, which runs DetermineFirstScreen, and
            // removes any test-issues banner this controller posted.
            ItsNetworkCheckStage = NetworkCheckStage.Welcome;
            ItsEventAggregator.GetEvent<RemoveBannerRequestEvent>().Publish(new BannerPriority((int)BannerViewPriority.TestIssues));
        }

        #endregion

        #region Button Actions

        [Action("CancelScanningButtonPressed:")]
        private void CancelScanningButtonPressed(NSObject sender)
        {
            // After a failed audit, Cancel ends the session and leaves for live stats. Otherwise
            // it cancels any running snapshot and goes back through ReturnToSelectRoomPage.
            if (ItsAuditFailedFlag)
            {
                StopScanPageAndReturnToStatsPage();
            }
            else
            {
                ReturnToSelectRoomPage();
            }
        }

        [Action("CreateNewRoomButtonPressed:")]
        private void CreateNewRoomButtonPressed(NSObject sender)
        {
            // Assigned directly rather than published, so only this controller reacts.
            ItsNetworkCheckStage = NetworkCheckStage.AddRoom;
        }

        [Action("CreateRoomCancelButtonPressed:")]
        private void CreateRoomCancelButtonPressed(NSObject sender)
        {
            // Clears the typed name before leaving the add-room page, then lets
            // TransitionWiFiState choose the next stage.
            ResetCreateRoomNameTextField();
            TransitionWiFiState();
        }

        [Action("DoneCreateNewRoomPressed:")]
        private void DoneCreateNewRoomPressed(NSObject sender)
        {
            var roomNameFromTextBox = _createNewRoomTextField.StringValue;

            // An invalid name leaves the page and its text as they are, so the user can correct
            // it.
            if (!ItsWifiConfigurationService.IsValidNameForNewRoom(roomNameFromTextBox))
                return;

            var newRoom = ItsWifiConfigurationService.CreateRoom(roomNameFromTextBox);

            // A failed creation also stops here with the text kept.
            if (newRoom == null) return;

            _itsRoomTypesDataSource.Add(newRoom);
            _roomSelectionCombobox.ReloadData();
            // The new room is the last item after the reload. For example, with four rooms now
            // listed, index 3 is selected.
            ReloadComboBoxData((int)_roomSelectionCombobox.Count - 1);

            ResetCreateRoomNameTextField();
            ItsNetworkCheckStage = NetworkCheckStage.SelectRoom;
        }

        [Action("DoneScanningButtonPressed:")]
        private void DoneScanningButtonPressed(NSObject sender)
        {
            StopScanPageAndReturnToStatsPage();
        }

        [Action("GetStartedButtonPressed:")]
        private void GetStartedButtonPressed(NSObject sender)
        {
            // Without chosen activities the user is sent to pick them first; otherwise the usual
            // connectivity and site checks decide the stage.
            if (!ItsUserNetworkActivitySelectedFlag)
            {
                SetNetworkCheckStageToNetworkActivities();
            }
            else
            {
                TransitionWiFiState();
            }
        }

        [Action("GoToLiveStatsPageButtonPressed:")]
        private void GoToLiveStatsPageButtonPressed(NSObject sender)
        {
            ReturnToLiveStatsPage();
        }

        [Action("GoToSiteVisitInSignifiButtonPressed:")]
        private void GoToSiteVisitInSignifiButtonPressed(NSObject sender)
        {
            // A null visit address does nothing; otherwise the Browse extension opens it.
            var signifiSiteVisitUrl = ItsWifiConfigurationService.ItsSiteVisitUrl;
            if (signifiSiteVisitUrl == null)
                return;
            signifiSiteVisitUrl.Browse();
        }

        [Action("NetworkActivitiesButtonPressed:")]
        private void NetworkActivitiesButtonPressed(NSObject sender)
        {   
            var senderButton = sender as NSButton;
            // UncheckAllNetworkActivitiesButtons runs before the sender's own state is recorded in
            // the activity flags and the counter.
            UncheckAllNetworkActivitiesButtons();
            ChangeEnabledStatusOfNetworkActivitiesButton(senderButton);
        }

        [Action("RemindMeLaterButtonPressed:")]
        private void RemindMeLaterButtonPressed(NSObject sender)
        {
            // Returning to live stats also removes the subscription-error banner posted by
            // OnScanRequestReceived.
            ReturnToLiveStatsPage();
            ItsEventAggregator.GetEvent<RemoveBannerRequestEvent>().Publish(new BannerPriority((int)BannerViewPriority.SubscriptionError));
        }

        [Action("ScanAnotherAuditButtonPressed:")]
        private void ScanAnotherAuditButtonPressed(NSObject sender)
        {
           // Unlike StartAuditButtonPressed, this starts no new session; it only routes to room
           // selection or activity choice.
           SelectRoomPageNetworkCheckActivitiesButtonPress();
        }

        [Action("SelectRoomFromScanningViewButtonPressed:")]
        private void SelectRoomFromScanningViewButtonPressed(NSObject sender)
        {
            TransitionWiFiState();
        }

        [Action("StartAuditButtonPressed:")]
        private void StartAuditButtonPressed(NSObject sender)
        {
            // Before the site is initialized the user stays on the welcome flow. Afterwards a new
            // session starts before routing.
            if (!ItsIsSiteInitializedFlag)
            {
                ItsNetworkCheckStage = NetworkCheckStage.Welcome;
            }
            else
            {
                ItsWifiConfigurationService.StartNewSession();
                SelectRoomPageNetworkCheckActivitiesButtonPress();                
            }
        }

        [Action("StartFreeTrialButttonPressed:")]
        private void StartFreeTrialButttonPressed(NSObject sender)
        {
            Resource.SignifiLandingPage.Browse();
        }

        [Action("TakeSnapshotButtonPressed:")]
        private void TakeSnapshotButtonPressed(NSObject sender)
        {
            try
            {               
                // Needs at least one room; the combo selection is then copied into
                // ItsSelectedRoom. Any exception here is swallowed, so the button then does
                // nothing.
                if (!ItsRoomSelectionHasItems()) return;
                StoreSelectedRoomFromSelectRoomPageComboBox();

                if (ItsSelectedRoom == null) return;
                // Cleared first so the header and summary bindings switch back to their
                // in-progress form before the scan starts.
                IsScanComplete = false;
                TakeSnapshot(ItsSelectedRoom, ScanType.Manual);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates new sub-pages and assigns values to variables with information that must remain constant . 
        /// </summary>
        private void Initialize()
        {
            // Check rows and pages are built before anything else so both exist before any event
            // handler or binding reaches them.
            InitializeListModels();
            InitializeViewPages();
            _itsRoomTypesDataSource = new RoomTypesDataSource();
        }

        private void OnSelectRoomPageComboBoxSelectionChanged(object sender, EventArgs e)
        {
            StoreSelectedRoomFromSelectRoomPageComboBox();
        }

        /// <summary>
        /// Copies the combo box selection into ItsSelectedRoom, which also updates
        /// ItsAuditRoomAvailable.
        /// </summary>
        private void StoreSelectedRoomFromSelectRoomPageComboBox()
        {
            try
            {
                var selectedIndex = _roomSelectionCombobox.SelectedIndex;
                // Any exception from the lookup is swallowed and leaves ItsSelectedRoom unchanged.
                ItsSelectedRoom = _itsRoomTypesDataSource.GetItemFromIndex(selectedIndex);
            }
            catch (Exception)
            {
            }
        }

        private void StopScanPageAndReturnToStatsPage()
        {
            // Finalizes the audit session before announcing the live-stats state, so the session
            // is closed when other views react.
            SelectRoomPageRoomSelectedHold();
            ItsEventAggregator.GetEvent<StopScanViewAutoClosingTimerEvent>().Publish(EventArgs.Empty);
            // Publishes the state change itself, while ReturnToLiveStatsPage publishes a change
            // request.
            ItsEventAggregator.GetEvent<AppStateChangedEvent>().Publish(AppState.LiveStats);
        }

        private void ReturnToLiveStatsPage()
        {
            ItsEventAggregator.GetEvent<AppStateChangeRequestEvent>().Publish(AppState.LiveStats);
        }

        private void ReturnToSelectRoomPage()
        {
            // Cancels a running snapshot so TakeSnapshot reaches its cancellation path, which
            // resets the room's scan state.
            if (_snapshotInProgressTokenSource != null)
            {
                if (_snapshotInProgressTokenSource.Token.CanBeCanceled)
                    _snapshotInProgressTokenSource.Cancel();
            }

            // Home sites go back through TransitionWiFiState, which normally lands on room
            // selection. Other site types reset to Welcome and leave for live stats.
            if (ItsSiteType == SiteType.HOME)
            {
                TransitionWiFiState();
            }
            else
            {
                ItsNetworkCheckStage = NetworkCheckStage.Welcome;
                // The direct assignment above already set Welcome, so the published event only
                // reaches other subscribers.
                SetNetworkCheckStageToWelcome();
                ReturnToLiveStatsPage();
            }
        }

        private void ScanForHomeSiteRoom()
        {
            // Starts the site rescan on the thread pool without awaiting it, so OnImportsSatisfied
            // goes on while it runs.
            Task.Run(() => BackgroundScanAndFindProperRoom()).ConfigureAwait(false);
        }

        /// <summary>
        /// Picks the page for the Welcome stage. Unsubscribed users get UnsubscriberPage. An
        /// uninitialized site keeps the current page. A site with rooms gets SelectRoomPage. A site
        /// without rooms gets SelectRoomPage when activities are set and NetworkActivitiesPage when
        /// they are not.
        /// </summary>
        private NSObjectBaseView DetermineFirstScreen()
        {
            // User is Unsubscribed.
            if (!ItsIsSignifiSubscriberFlag) return UnsubscriberPage;
            
            if (!ItsIsSiteInitializedFlag)
                return CurrentAuditPage;

            if (!ItsRoomSelectionHasItems())
            {
                return (ItsNetworkActivitiesSet()) ? SelectRoomPage : NetworkActivitiesPage;
            }

            return SelectRoomPage;
        }

        /// <summary>
        /// Reloads the combo box before counting. When it is empty, any leftover text is cleared so
        /// no stale room name is shown. Failures count as having no rooms.
        /// </summary>
        private bool ItsRoomSelectionHasItems()
        {
            try
            {
                _roomSelectionCombobox.ReloadData();
                if (_roomSelectionCombobox.Count > 0)
                    return true;
                _roomSelectionCombobox.StringValue = string.Empty;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool ItsNetworkActivitiesSet()
        {
            // Activities count as set only when the activity object exists and has at least one
            // activity level; a null object or an empty level list returns false.
            if (ItsWifiConfigurationService.ItsUserNetworkActivities == null ||
                ItsWifiConfigurationService.ItsUserNetworkActivities.ItsActivityLevels == null ||
                ItsWifiConfigurationService.ItsUserNetworkActivities.ItsActivityLevels.Count == 0)
            {
                return false;
            }

            return true;
        }

        private void SelectRoomPageNetworkCheckActivitiesButtonPress()
        {
            // Routes to room selection when activities are already stored, and to activity choice
            // otherwise.
            ItsNetworkCheckStage = ItsNetworkActivitiesSet() ? NetworkCheckStage.SelectRoom : NetworkCheckStage.ChooseNetworkActivities;
        }

        private void ResetCreateRoomNameTextField()
        {
            _createNewRoomTextField.StringValue = string.Empty;
            // Disables the create button together with clearing the text, since the field is
            // empty.
            ItsCreateRoomButtonEnable = false;
        }

        private void SelectRoomPageRoomSelectedHold()
        {
            ItsWifiConfigurationService.FinalizeAuditSession();
        }

        /// <summary>
        /// Fills the icon outlets with font glyphs; it runs on each appearance because the outlets
        /// exist only once the view has loaded.
        /// </summary>
        private void LoadLocalizedStringsFromResourceFile()
        {
            _draneToNotesIcon.AttributedStringValue = Utilities.GetFontAttributedText(Resource.NotesIcon, 13f);
            _snapshotIconButton.AttributedTitle = Utilities.GetFontAttributedText(Resource.SnapshotIcon, 18f);
            _singnifiAgentNoSubscriptionIcon.AttributedStringValue = Utilities.GetFontAttributedText(Resource.MGWarningIcon, 27);
            _noWiFiIconTextField.AttributedStringValue = Utilities.GetFontAttributedText(Resource.NotesIcon, 13);
            _welcomePageIconTextField.AttributedStringValue = Utilities.GetFontAttributedText(Resource.MGWarningIcon, 27);
        }

        #region Event Subscriptions

        private void SubscribeToEvents()
        {
            // Site-topology and start-scan events are subscribed through SubscribeOnUIThread
            // because their handlers change views and bindings. The others use the aggregator's
            // default delivery.
            ItsEventAggregator.GetEvent<WiFiConnectionDetailsEvent>().Subscribe(OnConnectionDetailsUpdated);
            ItsEventAggregator.GetEvent<SiteTopologyInitializedEvent>().SubscribeOnUIThread(OnSiteTopologyInitialized);
            ItsEventAggregator.GetEvent<UpdatedMinBandwidthEvent>().Subscribe(OnMinBandwidthReceived);
            ItsEventAggregator.GetEvent<NetworkCheckStageEvent>().Subscribe(OnNetworkCheckStageEvent);
            ItsEventAggregator.GetEvent<LocationPermissionAuthorizationChangedEvent>().Subscribe(OnLocationPermissionAuthorizationChangedEvent);
            ItsEventAggregator.GetEvent<ScanRequestEvent>().Subscribe(OnScanRequestReceived);
            ItsEventAggregator.GetEvent<StartWiFiScanEvent>().SubscribeOnUIThread(OnStartWiFiScanEvent);
        }

        private void OnNetworkCheckStageEvent(NetworkCheckStage stage)
        {
            // Every published stage ends up here, so publishing a NetworkCheckStageEvent is how
            // the helper methods below change pages.
            ItsNetworkCheckStage = stage;
        }

        private void OnStartWiFiScanEvent(ScanType scanType)
        {
            // Without Wi-Fi the request is dropped silently. An uninitialized site or missing
            // activities redirect the user instead of scanning.
            if (!ItsHasWiFiConnectionFlag) return;
            if (!ItsIsSiteInitializedFlag)
            {
                SetNetworkCheckStageToWelcome();
                return;
            }
            if (!ItsUserNetworkActivitySelectedFlag)
            {
                SetNetworkCheckStageToNetworkActivities();
                return;
            }

            try
            {
                // When no room is stored yet, the combo box is reloaded and its first item
                // selected before the snapshot starts.
                if (ItsSelectedRoom == null)
                    ReloadComboBoxData();

                IsScanComplete = false;
                // Failures of TakeSnapshot itself are handled inside it; this catch covers only
                // the synchronous part of the call.
                TakeSnapshot(ItsSelectedRoom, scanType);
            }
            catch (Exception)
            {
            }
        }

        private void ReloadComboBoxData(int selectedIndex = 0)
        {
            try
            {
                _roomSelectionCombobox.ReloadData();
                // Selects only an index that exists. For example, with three rooms an index of 3
                // returns without selecting anything; with zero rooms even the default 0 returns.
                if (_roomSelectionCombobox.Count <= selectedIndex) return;
                // Selection is made on the main thread because callers may run elsewhere.
                InvokeOnMainThread(() => _roomSelectionCombobox.SelectItem(selectedIndex));
            }
            catch (Exception)
            {
            }
        }

        private void OnScanRequestReceived(EventArgs eventArgs)
        {
            // Unsubscribed users get a warning banner and the unsubscriber page set directly,
            // without going through a stage.
            if (!ItsIsSignifiSubscriberFlag)
            {
                var description = Resource.ResumeScanningWithSubscriptionDescriptionRegEx;
                var bannerDetails = new BannerDetails(Resource.GoToSiteVisitInSignifiButtonTitle, description, new BannerPriority((int)BannerViewPriority.SubscriptionError))
                    {
                        ItsWarningBannerFlag = true
                    };

                ItsEventAggregator.GetEvent<ShowBannerRequestEvent>().Publish(bannerDetails);

                CurrentAuditPage = UnsubscriberPage;
                return;
            }
            // Subscribed users go through the usual connectivity and site routing.
            TransitionWiFiState();
        }

        private void OnConnectionDetailsUpdated(WiFiConnectionDetails connectionDetails)
        {
            // The connection flag is always updated, even for unsubscribed users; stage changes
            // below apply only to subscribers.
            ItsHasWiFiConnectionFlag = connectionDetails.ItsIsConnectedFlag;

            if (!ItsIsSignifiSubscriberFlag) return;

            if (ItsHasWiFiConnectionFlag)
            {
                // On reconnect the flow moves on only from the no-Wi-Fi page and only for an
                // initialized site; any other page is left alone.
                if (ItsNetworkCheckStage == NetworkCheckStage.NoWiFi && ItsIsSiteInitializedFlag)
                {
                    if (!ItsUserNetworkActivitySelectedFlag)
                    {
                        SetNetworkCheckStageToNetworkActivities();
                    }
                    else
                    {
                        TransitionWiFiState();
                    }
                }
            }
            else if (ItsNetworkCheckStage != NetworkCheckStage.NoWiFi)
            {
                // Losing Wi-Fi during a scan cancels it through ReturnToSelectRoomPage. A home
                // site then reaches the no-Wi-Fi stage through TransitionWiFiState; other sites go
                // to live stats.
                if (ItsNetworkCheckStage == NetworkCheckStage.CheckNetwork)
                {
                    ReturnToSelectRoomPage();
                    return;
                }
                // A finished summary stays on screen after the connection drops; every other stage
                // switches to the no-Wi-Fi page.
                if (ItsNetworkCheckStage != NetworkCheckStage.ScanComplete)
                {
                    SetNetworkCheckStageToNoWifi();
                }
            }
        }

        private void SetNetworkCheckStageToNetworkActivities()
        {
            ItsEventAggregator.GetEvent<NetworkCheckStageEvent>().Publish(NetworkCheckStage.ChooseNetworkActivities);
        }

        private void SetNetworkCheckStageToWelcome()
        {
            ItsEventAggregator.GetEvent<NetworkCheckStageEvent>().Publish(NetworkCheckStage.Welcome);
        }

        private void SetNetworkCheckStageToNoWifi()
        {
            ItsEventAggregator.GetEvent<NetworkCheckStageEvent>().Publish(NetworkCheckStage.NoWiFi);
        }

        private void StoreLastAuditMetricsData()
        {
            // Needs a selected room and a populated gateway row. Bandwidth readings come from the
            // last upload and download results, and the stored minimum is recorded next to them.
            var tmpAuditResult = new AuditResult
            {
                ItsSiteId = ItsWifiConfigurationService.ItsSiteId,
                ItsRoomName = ItsSelectedRoom.ItsRoomName,
                ItsGatewayTestSuccessFlag = _itsGatewayCheckDetails.ItsSuccessFlag,
                ItsGatewayIpAddress = ItsWifiConfigurationService.ItsGatewayIpAddress,
                ItsLocalIpAddress = ItsWifiConfigurationService.ItsLocalIpAddress,
                ItsPublicIpAddress = ItsWifiConfigurationService.ItsPublicIpAddress,
                ItsSiteStatuses = ItsWifiConfigurationService.ItsSiteStatusCollection.ToList(),
                ItsSignalStrength = ItsWifiConfigurationService.ItsSignalQuality,
                ItsAvailableBandwidth = new Bandwidth
                {
                    ItsUploadSpeed = this.ItsUploadSpeed,
                    ItsDownloadSpeed = this.ItsDownloadSpeed
                },
                ItsRequiredBandwidth = this.ItsMinRequiredBandwidth,
                ItsAuditDateTime = DateTime.Now
            };
                    
            // Writes through the summary service first, then publishes the same object for
            // listeners.
            ItsAuditSummaryService.WriteAuditData(tmpAuditResult);
            ItsEventAggregator.GetEvent<LastAuditMetricsChangedEvent>().Publish(tmpAuditResult);
        }

        /// <summary>
        /// Central router for the next stage. In order: no Wi-Fi gives NoWiFi; the first-run
        /// setting gives the splash stage and clears first run; an uninitialized site gives
        /// Welcome; missing activities give activity choice. Otherwise a home site goes to room
        /// selection, a known non-home site starts a manual scan, and a null site type changes
        /// nothing.
        /// </summary>
        private void TransitionWiFiState()
        {
            if (!ItsHasWiFiConnectionFlag)
            {
                SetNetworkCheckStageToNoWifi();
            }
            else
            {
                // The first-run setting is read on each call; UpdateFirstRunFlagEvent is published
                // right after, so the splash stage shows only while that setting is still true.
                if (ItsAppSettingsAccessor.ReadDefaultSetting<bool>(AppSettingsConstants.FirstRunSettingName))
                {
                    SetNetworkCheckStageToSplashscreen();
                    ItsEventAggregator.GetEvent<UpdateFirstRunFlagEvent>().Publish(EventArgs.Empty);
                }
                else
                {
                    if (!ItsIsSiteInitializedFlag)
                    {
                        SetNetworkCheckStageToWelcome();
                    }
                    else
                    {
                        if (!ItsUserNetworkActivitySelectedFlag)
                        {
                            SetNetworkCheckStageToNetworkActivities();
                        }
                        else // Site is initialized and user network activity is selected so start another scan session
                        {
                            // Clean-up
                            ItsAuditFailedFlag = false;

                            // When nothing is selected, the first room is selected so a following
                            // scan has a room.
                            if (_roomSelectionCombobox.SelectedIndex == -1)
                            {
                                ReloadComboBoxData();
                            }

                            if (ItsSiteType == SiteType.HOME)
                            {
                                ItsNetworkCheckStage = NetworkCheckStage.SelectRoom;
                            }
                            else if (ItsSiteType != null)
                            {
                                // Non-home sites skip room selection; the published event reaches
                                // OnStartWiFiScanEvent, which runs the snapshot.
                                ItsEventAggregator.GetEvent<StartWiFiScanEvent>().Publish(ScanType.Manual);
                            }
                        }
                    }
                }
            }
        }

        private void SetNetworkCheckStageToSplashscreen()
        {
            // AuditNotStarted is mapped to WelcomePage in TransitionToStageDuringScanning, while
            // the Welcome stage runs DetermineFirstScreen.
            ItsEventAggregator.GetEvent<NetworkCheckStageEvent>().Publish(NetworkCheckStage.AuditNotStarted);
        }
        #endregion

        #region Button / Box Setup

        private void SetViewFramesToMatchViewController()
        {
            // Every box gets the rectangle (20, 20, 560, 680).
            var boundingBoxFrame = new CGRect(CheckingPageSpacing, CheckingPageSpacing, WindowWidth, WindowHeight);
            _subscriberBoxView.Frame = boundingBoxFrame;
            _unsubscriberBoxView.Frame = boundingBoxFrame;
            _addNewRoomBoxView.Frame = boundingBoxFrame;
            _auditSelectRoomBoxView.Frame = boundingBoxFrame;
            _networkActivitiesBoxView.Frame = boundingBoxFrame;
            _auditScanningBoxView.Frame = boundingBoxFrame;
            _noWiFiBoxView.Frame = boundingBoxFrame;
            _welcomeBoxView.Frame = boundingBoxFrame;
        }

        private void InitializeListModels()
        {
            // Each row gets a title plus the texts shown on success and on warning.
            _itsGatewayCheckDetails = new MacNetworkCheckDetails(Resource.DetailsCheckNetworkGateway)
            {
                ItsSuccessString = Resource.TestResultsNetworkGatewayPass,
                ItsWarningString = Resource.TestResultsNetworkGatewayFail
            };

            _itsInternetCheckDetails = new MacNetworkCheckDetails(Resource.DetailsCheckInternet)
            {
                ItsSuccessString = Resource.TestResultsInternetPass,
                ItsWarningString = Resource.TestResultsInternetFail
            };

            _itsWebsitesCheckDetails = new MacNetworkCheckDetails(Resource.DetailsCheckCommonWebsites)
            {
                ItsSuccessString = Resource.TestResultsCommonWebsitesPass,
                ItsWarningString = Resource.TestResultsCommonWebsitesFail
            };

            _itsWifiSignalCheckDetails = new MacNetworkCheckDetails(Resource.DetailsCheckWifiSignalStrength)
            {
                ItsSuccessString = Resource.TestResultsWifiSignalStrengthPass,
                ItsWarningString = Resource.TestResultsWifiSignalStrengthFail
            };

            _itsApCheckDetails = new MacNetworkCheckDetails(Resource.DetailsConnectedAccessPoint)
            {
                ItsSuccessString = Resource.TestResultsConnectedAccessPointPass,
                ItsWarningString = Resource.TestResultsConnectedAccessPointFail
            };

            _itsUploadCheckDetails = new MacNetworkCheckDetails(Resource.DetailsCheckWifiDataUpload)
            {
                ItsSuccessString = Resource.TestResultsWifiDataUploadPass,
                ItsWarningString = Resource.TestResultsWifiDataUploadFail
            };

            _itsDownloadCheckDetails = new MacNetworkCheckDetails(Resource.DetailsCheckWifiDataDownload)
            {
                ItsSuccessString = Resource.TestResultsWifiDataDownloadPass,
                ItsWarningString = Resource.TestResultsWifiDataDownloadFail
            };

            // The list order is the display order: gateway, internet, websites, signal, access
            // point, upload, download.
            this.ItsNetworkCheckDetails = new ObservableCollection<MacNetworkCheckDetails>
            {
                _itsGatewayCheckDetails,
                _itsInternetCheckDetails,
                _itsWebsitesCheckDetails,
                _itsWifiSignalCheckDetails,
                _itsApCheckDetails,
                _itsUploadCheckDetails,
                _itsDownloadCheckDetails
            };
        }

        /// <summary>
        /// View pages are the distinct pages that can be modified and swapped out of the parent view controller cards.
        /// </summary>
        private void InitializeViewPages()
        {
            this.SubscriberPage = new NSObjectBaseView();
            this.UnsubscriberPage = new NSObjectBaseView();
            this.SelectRoomPage = new NSObjectBaseView();
            this.AddNewRoomPage = new NSObjectBaseView();
            this.ScanningPage = new NSObjectBaseView();
            this.SummaryPage = new NSObjectBaseView();
            this.NoWiFiPage = new NSObjectBaseView();
            this.NetworkActivitiesPage = new NSObjectBaseView();
            this.WelcomePage = new NSObjectBaseView();
            // The backing field is set directly because the CurrentAuditPage setter ignores
            // assignments while the field is null; this makes SubscriberPage the first visible
            // page.
            _currentAuditPage = SubscriberPage;
            _currentAuditPage.IsVisible = true;
        }

        #endregion Button / Box Setup

        #region Network Activity Checking

        private void OnSiteTopologyInitialized(bool siteInitializedFlag)
        {
            // Routed through SetIsSiteInitializedStateFlag on the UI thread, since the
            // subscription uses SubscribeOnUIThread.
            SetIsSiteInitializedStateFlag(siteInitializedFlag);
        }

        private void OnLocationPermissionAuthorizationChangedEvent(CLAuthorizationStatus status)
        {
            // Only Restricted and Denied switch the app to the location-permission state; every
            // other status is ignored.
            if (status == CLAuthorizationStatus.Restricted || status == CLAuthorizationStatus.Denied)
            {
                ItsEventAggregator.GetEvent<AppStateChangedEvent>().Publish(AppState.LocationPermission);
            }
        }

        private void OnMinBandwidthReceived(Bandwidth minBandwidth)
        {
            // A later value replaces the previous one; checks already completed keep the
            // thresholds they were scored with.
            ItsMinRequiredBandwidth = minBandwidth;
        }

        private void ResetUserSelectedNetworkActivities()
        {
            // Resets the counter and all six activity buttons but leaves the service's stored
            // activity flags unchanged.
            NumberOfChosenNetworkActivities = 0;
            _networkActivitiesWebBrowserButton.State = _networkActivitiesStreamingMusicButton.State = _networkActivitiesOnlineGamingButton.State = _networkActivitiesStreamingHDButton.State = _networkActivitiesStreaming4kButton.State = _networkActivitiesVideoConferenceButton.State = NSCellStateValue.Off;
        }

        /// <summary>
        /// Trigger for when user clicks a button representing a network activity. 
        /// </summary>
        private void ChangeEnabledStatusOfNetworkActivitiesButton(NSButton sender)
        {
            // The button matched by title decides which activity flag receives the checked state;
            // ItsUserNetworkActivities must already exist.
            var checkBoxIsChecked = sender.State == NSCellStateValue.On;
            if (sender.Title == _networkActivitiesWebBrowserButton.Title)
            {
                ItsWifiConfigurationService.ItsUserNetworkActivities.ItsBrowsingActivityFlag = checkBoxIsChecked;
            }
            else if (sender.Title == _networkActivitiesStreamingMusicButton.Title)
            {
                ItsWifiConfigurationService.ItsUserNetworkActivities.ItsMusicActivityFlag = checkBoxIsChecked;
            }
            else if (sender.Title == _networkActivitiesOnlineGamingButton.Title)
            {
                ItsWifiConfigurationService.ItsUserNetworkActivities.ItsGamingActivityFlag = checkBoxIsChecked;
            }
            else if (sender.Title == _networkActivitiesStreamingHDButton.Title)
            {
                ItsWifiConfigurationService.ItsUserNetworkActivities.ItsHdVideoActivityFlag = checkBoxIsChecked;
            }
            else if (sender.Title == _networkActivitiesStreaming4kButton.Title)
            {
                ItsWifiConfigurationService.ItsUserNetworkActivities.Its4KVideoActivityFlag = checkBoxIsChecked;
            }
            else if (sender.Title == _networkActivitiesVideoConferenceButton.Title)
            {
                ItsWifiConfigurationService.ItsUserNetworkActivities.ItsVideoConfActivityFlag = checkBoxIsChecked;
            }

            // Adds one when the button became checked and subtracts one when it was cleared. For
            // example, checking two buttons and clearing one leaves 1.
            NumberOfChosenNetworkActivities = NumberOfChosenNetworkActivities + (checkBoxIsChecked ? 1 : -1);
        }

        #endregion Network Activity Checking

        #region Scanning Page

        private void StoreDataForLastAudit()
        {
            // Loads the stored result for the connected site only while Wi-Fi is up; a null site
            // id is passed on as is.
            if (ItsHasWiFiConnectionFlag)
            {
                var lastAuditResult = ItsAuditSummaryService.GetAuditResult(ItsWifiConfigurationService.ItsConnectedSite?.ItsSiteId);
                StoreLastAuditMetricsDataFrom(lastAuditResult);
            }
        }

        private void StoreLastAuditMetricsDataFrom(AuditResult lastAuditResult)
        {
            // Nullable speeds become strings, so a missing result or bandwidth gives empty text.
            // The site id stays null in that case, which makes ItsHasRunAuditFlag false.
            LastAuditReport = new AuditReportMac
            {
                ItsAvailableBandwidth = new BandwidthMac
                {
                    ItsUploadSpeed = lastAuditResult?.ItsAvailableBandwidth?.ItsUploadSpeed.ToString() ?? "",
                    ItsDownloadSpeed = lastAuditResult?.ItsAvailableBandwidth?.ItsDownloadSpeed.ToString() ?? ""
                },
                ItsRequiredBandwidth = new BandwidthMac
                {
                    ItsUploadSpeed = lastAuditResult?.ItsRequiredBandwidth?.ItsUploadSpeed.ToString() ?? "",
                    ItsDownloadSpeed = lastAuditResult?.ItsRequiredBandwidth?.ItsDownloadSpeed.ToString() ?? ""
                },
                ItsSiteId = lastAuditResult?.ItsSiteId
            };
        }

        /// <summary>
        /// Callers get no task to await, so progress appears only through the stage, the check rows
        /// and published events. Steps run in order: clear old results, show the scanning page,
        /// check the site, run the snapshot, then either finish or reset the room.
        /// </summary>
        private async void TakeSnapshot(Room room, ScanType scanType)
        {
            ItsAuditFailedFlag = false;
            ResetTransientInformationInUnsubscribedState();
            ItsNetworkCheckStage = NetworkCheckStage.CheckNetwork;

            // When ValidateCurrentSiteAsync reports false, the current site is reset and the app
            // is asked to choose a site type again, without scanning.
            if (!await ValidateCurrentSiteAsync())
            {
                ItsWifiConfigurationService.ResetCurrentSite();
                NotifyCurrentSiteReset();
                return;
            }

            // Captured on the calling thread so the progress callbacks below can post row updates
            // back to it.
            var synchronizationContext = SynchronizationContext.Current;
            SignifiScanData scanData = null;

            try
            {
                _snapshotInProgressTokenSource = new CancellationTokenSource();
                // The first callback reveals a check's row when that activity is reported, and the
                // second fills in its result. ConfigureAwait(true) keeps the rest of the method on
                // the captured context.
                scanData = await ItsWifiConfigurationService.TakeSnapshot(room,
                    activity => synchronizationContext?.Post(state => ShowCheckDetails(activity), null),
                    activity => synchronizationContext?.Post(state => UpdateCheckResult(activity), null),
                    _snapshotInProgressTokenSource.Token).ConfigureAwait(true);

                // Home-site data is sent from the thread pool, and the returned issue count sets
                // the issues message; a missing response counts as zero issues.
                if (ItsSiteType == SiteType.HOME)
                {
                    await Task.Run(async () =>
                    {
                        var response = await ItsWifiConfigurationService.SendSnapshotToSignifi(scanData);
                        UpdateHomeSiteIssuesMessageWith(response?.ItsIssuesDetected ?? 0);
                    }).ConfigureAwait(true);
                }
                else
                {
                    // Non-home scans reset the room's scanned flag and remove its snapshots once
                    // scan data exists.
                    ResetRoomScanState(room, scanData);
                }
            }
            catch (OperationCanceledException)
            {
                // A cancelled scan resets the room and returns without reaching the completion
                // steps, so no summary or metrics are produced.
                ResetRoomScanState(room, scanData);
                return;
            }
            catch (Exception)
            {
                // Other failures raise the failure banner through ItsAuditFailedFlag, reset the
                // room and announce SnapshotFailedEvent.
                ItsAuditFailedFlag = true;
                ResetRoomScanState(room, scanData);
                ItsEventAggregator.GetEvent<SnapshotFailedEvent>().Publish(EventArgs.Empty);
                return;
            }

            // The stage moves to the summary before the metrics are saved and the snapshot is
            // logged with the scan type as text.
            ItsEventAggregator.GetEvent<NetworkCheckStageEvent>().Publish(NetworkCheckStage.ScanComplete);
            IsScanComplete = true;
            StoreLastAuditMetricsData();
            ItsEventAggregator.GetEvent<LogSnapshotEvent>().Publish(new LogSnapshotArgs(room, scanType.ToString()));
        }

        private async Task<bool> HasMatchedHomeSiteAsync()
        {
            // User settings are initialized before the lookup, and the answer is whether a matched
            // home site exists.
            await ItsUserAppSettingsService.InitializeUserAppSettings().ConfigureAwait(false);
            return ItsUserAppSettingsService.GetMatchedHomeSite() != null;
        }

        private void NotifyCurrentSiteReset()
        {
            // Publishes whatever ItsSiteType reports after the reset, then asks for the site-type
            // selection state.
            ItsEventAggregator.GetEvent<SiteTypeUpdatedEvent>().Publish(ItsSiteType);
            ItsEventAggregator.GetEvent<AppStateChangeRequestEvent>().Publish(AppState.SelectSiteType);
        }

        private void ShowCheckDetails(NetworkCheckActivity activity)
        {
            // Marks a row visible when its activity is reported; activities without a case here
            // are ignored.
            switch (activity)
            {
                case NetworkCheckActivity.CheckGateway:
                    _itsGatewayCheckDetails.ItsShowDetailsFlag = true;
                    break;

                case NetworkCheckActivity.CheckInternet:
                    _itsInternetCheckDetails.ItsShowDetailsFlag = true;
                    break;

                case NetworkCheckActivity.CheckWebSites:
                    _itsWebsitesCheckDetails.ItsShowDetailsFlag = true;
                    break;

                case NetworkCheckActivity.ScanWiFi:
                    _itsWifiSignalCheckDetails.ItsShowDetailsFlag = true;
                    break;

                case NetworkCheckActivity.UploadTest:
                    _itsUploadCheckDetails.ItsShowDetailsFlag = true;
                    break;

                case NetworkCheckActivity.DownloadTest:
                    _itsDownloadCheckDetails.ItsShowDetailsFlag = true;
                    break;
            }
        }

        private void UpdateCheckResult(NetworkCheckActivity activity)
        {
            switch (activity)
            {
                case NetworkCheckActivity.CheckGateway:
                    ItsGatewayCheckDetails.ItsHasCheckedFlag = true;
                    // Gateway success comes from the gateway's reachability, and the row text
                    // shows the gateway address after its prefix.
                    ItsGatewayCheckDetails.ItsSuccessFlag = ItsWifiConfigurationService.ItsGatewayStatus.ItsSiteReachableFlag;
                    ItsGatewayCheckDetails.ItsSubString = Resource.GatewayIpAddressPrefix + ItsWifiConfigurationService.ItsGatewayIpAddress;
                    break;

                case NetworkCheckActivity.CheckInternet:
                    ItsInternetCheckDetails.ItsHasCheckedFlag = true;
                    // Internet passes when any listed site is reachable, while the websites check
                    // below needs all of them. For example, with 2 of 3 sites reachable, internet
                    // passes and websites fails. An empty list fails internet and passes websites
                    // with empty text.
                    ItsInternetCheckDetails.ItsSuccessFlag = ItsWifiConfigurationService.ItsSiteStatusCollection.Any(status => status.ItsSiteReachableFlag);
                    ItsInternetCheckDetails.ItsSubString = Resource.LocalIpAddressPrefix + ItsWifiConfigurationService.ItsLocalIpAddress +
                                                           Resource.PublicIpAddressPrefix + ItsWifiConfigurationService.ItsPublicIpAddress;
                    break;

                case NetworkCheckActivity.CheckWebSites:
                    ItsWebsitesCheckDetails.ItsHasCheckedFlag = true;
                    ItsWebsitesCheckDetails.ItsSuccessFlag = ItsWifiConfigurationService.ItsSiteStatusCollection.All(status => status.ItsSiteReachableFlag);
                    // On success the row lists every site address. Otherwise it lists only the
                    // unreachable ones after the unreachable-sites prefix.
                    if (ItsWebsitesCheckDetails.ItsSuccessFlag)
                    {
                        ItsWebsitesCheckDetails.ItsSubString = string.Join(Resource.WebsiteSeparator,
                            ItsWifiConfigurationService.ItsSiteStatusCollection.Select(status => status.ItsUrl));
                        break;
                    }
                    ItsWebsitesCheckDetails.ItsSubString = Resource.UnreachableWebsitesPrefix + string.Join(Resource.WebsiteSeparator,
                        ItsWifiConfigurationService.ItsSiteStatusCollection.Where(status => !status.ItsSiteReachableFlag).Select(status => status.ItsUrl));
                    break;

                case NetworkCheckActivity.ScanWiFi:
                    ItsWifiSignalCheckDetails.ItsHasCheckedFlag = true;
                    // Signal readings are taken only while connected to Wi-Fi; the dBm text is
                    // derived from the quality percentage.
                    if (ItsWifiConfigurationService.ItsConnectedToWiFiFlag)
                    {
                        ItsNetworkRssi = ItsWifiConfigurationService.ItsConnectedNetworkRssi;
                        _itsWifiSignalCheckDetails.ItsSubString =
                            string.Format(Resource.SignalQualityFormat, ItsWifiConfigurationService.ItsSignalQuality) +
                            string.Format(Resource.SignalDbmFormat, SharedUtilities.GetDbmValueFromPercentageValue(ItsWifiConfigurationService.ItsSignalQuality));
                        // Quality 51 passes and 50 does not, because the comparison is strict.
                        ItsWifiSignalCheckDetails.ItsSuccessFlag = ItsWifiConfigurationService.ItsSignalQuality > _signalQualityThreshold;
                        break;
                    }
                    // Without a Wi-Fi connection the row is hidden again and keeps the failed
                    // result set before the scan.
                    ItsWifiSignalCheckDetails.ItsShowDetailsFlag = false;
                    break;

                case NetworkCheckActivity.UploadTest:
                    _itsUploadCheckDetails.ItsHasCheckedFlag = true;
                    // The threshold is null when no minimum bandwidth has been received, which
                    // makes the check fail.
                    UpdateUploadCheckResult(ItsWifiConfigurationService.ItsUploadSpeed, ItsMinRequiredBandwidth?.ItsUploadSpeed);
                    break;

                case NetworkCheckActivity.DownloadTest:
                    _itsDownloadCheckDetails.ItsHasCheckedFlag = true;
                    UpdateDownloadCheckResult(ItsWifiConfigurationService.ItsDownloadSpeed, ItsMinRequiredBandwidth?.ItsDownloadSpeed);
                    break;
            }
        }

        private void UpdateUploadCheckResult(double uploadSpeed, double? requiredUploadSpeed)
        {
            ItsUploadSpeed = uploadSpeed;
            // Passes only when a requirement exists and the speed meets it. For example, 12.5
            // against 10 passes, 8 against 10 fails, and any speed fails with no requirement, in
            // which case no required-speed text is added.
            _itsUploadCheckDetails.ItsSuccessFlag = requiredUploadSpeed.HasValue && uploadSpeed >= requiredUploadSpeed.Value;
            _itsUploadCheckDetails.ItsSubString = string.Format(Resource.UploadSpeedFormat, uploadSpeed);
            if (requiredUploadSpeed.HasValue)
            {
                _itsUploadCheckDetails.ItsSubString += string.Format(Resource.RequiredUploadSpeedFormat, requiredUploadSpeed);
            }
        }

        private void UpdateDownloadCheckResult(double downloadSpeed, double? requiredDownloadSpeed)
        {
            // Same rule as upload: success needs a known requirement that the measured speed meets
            // or exceeds.
            ItsDownloadSpeed = downloadSpeed;
            _itsDownloadCheckDetails.ItsSuccessFlag = requiredDownloadSpeed.HasValue && downloadSpeed >= requiredDownloadSpeed.Value;
            _itsDownloadCheckDetails.ItsSubString = string.Format(Resource.DownloadSpeedFormat, downloadSpeed);
            if (requiredDownloadSpeed.HasValue)
            {
                _itsDownloadCheckDetails.ItsSubString += string.Format(Resource.RequiredDownloadSpeedFormat, requiredDownloadSpeed);
            }
        }

        private void TransitionToStageDuringScanning(NetworkCheckStage networkCheckStage)
        {
            // Maps each stage to its page. Welcome defers to DetermineFirstScreen, AuditComplete
            // and CheckNetwork share the scanning page, and unlisted stages keep the current page.
            switch (networkCheckStage)
            {
                case NetworkCheckStage.Welcome:
                    CurrentAuditPage = DetermineFirstScreen();
                    break;

                case NetworkCheckStage.ChooseNetworkActivities:
                    CurrentAuditPage = NetworkActivitiesPage;
                    break;

                case NetworkCheckStage.SelectRoom:
                    CurrentAuditPage = SelectRoomPage;
                    break;

                case NetworkCheckStage.AuditComplete:
                case NetworkCheckStage.CheckNetwork:
                    CurrentAuditPage = ScanningPage;
                    break;

                case NetworkCheckStage.AddRoom:
                    CurrentAuditPage = AddNewRoomPage;
                    break;

                case NetworkCheckStage.ScanComplete:
                    CurrentAuditPage = SummaryPage;
                    break;

                case NetworkCheckStage.NoWiFi:
                    CurrentAuditPage = NoWiFiPage;
                    break;

                case NetworkCheckStage.AuditNotStarted:
                    CurrentAuditPage = WelcomePage;
                    break;
            }
        }

        #endregion Scanning Page

        #region Actions Determined by an OS or User Event

        private void DidChangeCurrentPage(NSObjectBaseView oldPage, NSObjectBaseView newPage)
        {
            // Leaving the scanning page for any other page stops that view's auto-closing timer.
            if (oldPage != null && oldPage == ScanningPage && newPage != ScanningPage)
            {
                ItsEventAggregator.GetEvent<StopScanViewAutoClosingTimerEvent>().Publish(EventArgs.Empty);
            }
        }

        private void ResetTransientInformationInUnsubscribedState()
        {
            // Each row goes back to unchecked, hidden and failed with the not-yet-checked text,
            // and null entries are skipped.
            foreach (var item in ItsNetworkCheckDetails)
            {
                if (item == null)
                    continue;
                item.ItsSuccessFlag = false;
                item.ItsSubString = Resource.TestResultsNotYetChecked;
                item.ItsHasCheckedFlag = false;
                item.ItsShowDetailsFlag = false;
            }
        }

        private void UpdateHomeSiteIssuesMessageWith(int numberOfIssuesFound)
        {
            // Passes the singular and plural words and the count to Pluralize, appends the result
            // to the message prefix, then formats the count into the combined text.
            var pluralizedResourceText = Resource.HomeSitefoundMultipleIssuesRegEx +
                                         SharedUtilities.Pluralize(Resource.Issue, Resource.Issues, numberOfIssuesFound);

            // The setter marshals to the main thread, so this is safe to call from the thread-pool
            // task in TakeSnapshot.
            ItsHomeSiteIssuesFoundMessage = string.Format(pluralizedResourceText, numberOfIssuesFound);
        }

        #endregion

        #region Visual Helpers

        private void InitializeProgressIndicator()
        {
            // Indeterminate spinner placed at (264, 324) with a 32-point side; it is only added to
            // the view by AddProgressIndicator.
            _progressIndicator = new NSProgressIndicator(
                new CGRect(_progressIndicatorXposition, _progressIndicatorYposition, _progressIndicatorHeightWidth,
                    _progressIndicatorHeightWidth))
            {
                DoubleValue = 0,
                Indeterminate = true,
                Style = NSProgressIndicatorStyle.Spinning
            };
        }
        private void AddProgressIndicator()
        {
            var progressPercentage = 0.0;
            _updateTimer = NSTimer.CreateRepeatingScheduledTimer(_timerInterval, t =>
            {
                // The timer must fire on the main thread because it changes the indicator; on any
                // other thread it throws.
                if (!Foundation.NSThread.Current.IsMainThread)
                    throw new System.InvalidOperationException("Using UI-related API from the wrong thread");
                // Steps 0, 0.5, 1.0 up to 99.5, then wraps to 0 by the modulo.
                progressPercentage = (progressPercentage + 0.5) % 100;
                _progressIndicator.DoubleValue = progressPercentage;
            });
            View.AddSubview(_progressIndicator);
            _progressIndicator.StartAnimation(this);
        }

        private void RemoveProgressIndicator()
        {
            // Stops animating, detaches the spinner and disposes the timer; the spinner object is
            // kept for the next AddProgressIndicator.
            _progressIndicator.StopAnimation(this);
            _progressIndicator.RemoveFromSuperview();
            _updateTimer?.Dispose();
        }

        #endregion

        #region Pop-Up Banner Methods

        private void ResetRoomScanState(Room room, SignifiScanData scanData)
        {
            // Clears the room's scanned flag; stored snapshots are removed only when scanning
            // produced data.
            room.ItsHasBeenScannedFlag = false;
            if (scanData != null)
            {
                ItsWifiConfigurationService.RemoveAllSnapshotsOfRoom(room);
            }
        }

        private void ShowOrHideAuditFailedBanner()
        {
            if (ItsAuditFailedFlag)
            {
                var description = Resource.TestFailedNotExpectedBannerDescriptionRegEx;
                var buttonMessage = Resource.TryAgainButtonText;
                // The banner has no title, offers a try-again button bound to RetryAudit and hides
                // its close button, so retrying is the way to dismiss it.
                var bannerDetails = new BannerDetails("", description, new BannerPriority((int)BannerViewPriority.TestIssues))
                {
                    ItsButtonMessage = buttonMessage,
                    ItsButtonAction = RetryAudit,
                    ItsWarningBannerFlag = true,
                    ItsBannerCloseButtonFlag = false
                };
                ItsEventAggregator.GetEvent<ShowBannerRequestEvent>().Publish(bannerDetails);
            }
        }

        private void RetryAudit()
        {
            // Starts a new manual scan, then removes the test-issues banner shown for the failure.
            ItsEventAggregator.GetEvent<StartWiFiScanEvent>().Publish(ScanType.Manual);
            ItsEventAggregator.GetEvent<RemoveBannerRequestEvent>().Publish(new BannerPriority((int)BannerViewPriority.TestIssues));
        }

        /// <summary>
        /// Local Testing only
        /// </summary>
        private void AssignLocalcheckingFlag()
        {
            // Always turns the service's local test flag off; OnImportsSatisfied calls this before
            // anything else.
            ItsWifiConfigurationService.ItsIsLocalTestFlag = false;
        }

        #endregion

        public void OnImportsSatisfied()
        {
            // Composition calls this once the imports are set. The order keeps service state in
            // place before handlers run: flags are read before subscribing, location permission is
            // checked right away, then the background rescan starts.
            AssignLocalcheckingFlag();
            ItsIsSignifiSubscriberFlag = ItsWifiConfigurationService.ItsIsWelteniaSubscriberFlag;
            ItsHasWiFiConnectionFlag = ItsWifiConfigurationService.ItsConnectedToWiFiFlag;
            SubscribeToEvents();
            OnLocationPermissionAuthorizationChangedEvent(CLLocationManager.Status);
            ScanForHomeSiteRoom();
            AssignScanningPageCheckInformation();
        }

        #region Clean-Up

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is disposed and the combo box handler detached; the Changed handler is
                // detached in ViewWillDisappear.
                _updateTimer?.Dispose();
                // The null check skips the detach when DisposeOfOutlets has already cleared the
                // combo box.
                if (_roomSelectionCombobox != null)
                {
                    _roomSelectionCombobox.SelectionChanged -= OnSelectRoomPageComboBoxSelectionChanged;
                }
            }

            base.Dispose(disposing);
        }

        private void DisposeOfOutlets()
        {
            // Each outlet is disposed and then set to null, so later null checks such as the one
            // in Dispose skip it.
            if (_welcomeBoxView != null)
            {
                _welcomeBoxView.Dispose();
                _welcomeBoxView = null;
            }

            if (_addNewRoomBoxView != null)
            {
                _addNewRoomBoxView.Dispose();
                _addNewRoomBoxView = null;
            }

            if (_addNewRoomButton != null)
            {
                _addNewRoomButton.Dispose();
                _addNewRoomButton = null;
            }

            if (_auditScanningBoxView != null)
            {
                _auditScanningBoxView.Dispose();
                _auditScanningBoxView = null;
            }

            if (_auditSelectRoomBoxView != null)
            {
                _auditSelectRoomBoxView.Dispose();
                _auditSelectRoomBoxView = null;
            }

            if (_checkingCommonWebsiteIcon != null)
            {
                _checkingCommonWebsiteIcon.Dispose();
                _checkingCommonWebsiteIcon = null;
            }

            if (_checkingDownloadSpeed != null)
            {
                _checkingDownloadSpeed.Dispose();
                _checkingDownloadSpeed = null;
            }

            if (_checkingInternetIcon != null)
            {
                _checkingInternetIcon.Dispose();
                _checkingInternetIcon = null;
            }

            if (_checkingWifiSignalIcon != null)
            {
                _checkingWifiSignalIcon.Dispose();
                _checkingWifiSignalIcon = null;
            }

            if (_checkLocalGatewayIcon != null)
            {
                _checkLocalGatewayIcon.Dispose();
                _checkLocalGatewayIcon = null;
            }

            if (_createNewRoomTextField != null)
            {
                _createNewRoomTextField.Dispose();
                _createNewRoomTextField = null;
            }

            if (_doneCreateNewRoomButton != null)
            {
                _doneCreateNewRoomButton.Dispose();
                _doneCreateNewRoomButton = null;
            }

            if (_doneScanningButton != null)
            {
                _doneScanningButton.Dispose();
                _doneScanningButton = null;
            }

            if (_learnMoreButton != null)
            {
                _learnMoreButton.Dispose();
                _learnMoreButton = null;
            }

            if (_networkActivitiesBoxView != null)
            {
                _networkActivitiesBoxView.Dispose();
                _networkActivitiesBoxView = null;
            }

            if (_welcomePageIconTextField != null)
            {
                _welcomePageIconTextField.Dispose();
                _welcomePageIconTextField = null;
            }

            if (_networkActivitiesOnlineGamingButton != null)
            {
                _networkActivitiesOnlineGamingButton.Dispose();
                _networkActivitiesOnlineGamingButton = null;
            }

            if (_networkActivitiesStreaming4kButton != null)
            {
                _networkActivitiesStreaming4kButton.Dispose();
                _networkActivitiesStreaming4kButton = null;
            }

            if (_networkActivitiesStreamingHDButton != null)
            {
                _networkActivitiesStreamingHDButton.Dispose();
                _networkActivitiesStreamingHDButton = null;
            }

            if (_networkActivitiesStreamingMusicButton != null)
            {
                _networkActivitiesStreamingMusicButton.Dispose();
                _networkActivitiesStreamingMusicButton = null;
            }

            if (_networkActivitiesVideoConferenceButton != null)
            {
                _networkActivitiesVideoConferenceButton.Dispose();
                _networkActivitiesVideoConferenceButton = null;
            }

            if (_networkActivitiesWebBrowserButton != null)
            {
                _networkActivitiesWebBrowserButton.Dispose();
                _networkActivitiesWebBrowserButton = null;
            }

            if (_noWiFiBoxView != null)
            {
                _noWiFiBoxView.Dispose();
                _noWiFiBoxView = null;
            }

            if (_noWiFiIconTextField != null)
            {
                _noWiFiIconTextField.Dispose();
                _noWiFiIconTextField = null;
            }

            if (_roomSelectionCombobox != null)
            {
                _roomSelectionCombobox.Dispose();
                _roomSelectionCombobox = null;
            }

            if (_draneToHomeIcon != null)
            {
                _draneToHomeIcon.Dispose();
                _draneToHomeIcon = null;
            }

            if (_draneToNotesIcon != null)
            {
                _draneToNotesIcon.Dispose();
                _draneToNotesIcon = null;
            }

            if (_singnifiAgentNoSubscriptionIcon != null)
            {
                _singnifiAgentNoSubscriptionIcon.Dispose();
                _singnifiAgentNoSubscriptionIcon = null;
            }

            if (_snapshotIconButton != null)
            {
                _snapshotIconButton.Dispose();
                _snapshotIconButton = null;
            }

            if (_subscriberBoxView != null)
            {
                _subscriberBoxView.Dispose();
                _subscriberBoxView = null;
            }

            if (_unsubscriberBoxView != null)
            {
                _unsubscriberBoxView.Dispose();
                _unsubscriberBoxView = null;
            }
        }

        #endregion

        #region Rescanning the Same Site

        private void BackgroundScanAndFindProperRoom()
        {
           // Runs on the thread pool through ScanForHomeSiteRoom; the service performs the rescan
           // and cloud match itself.
           ItsWifiConfigurationService.RescanSiteForCloudMatch();
        }

        #endregion

        #endregion
    }
}
