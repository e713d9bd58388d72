using System;
using System.Collections.Generic;
using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Cloud.Models;
using RalnoVan.WiFi.Core.Interfaces;
using RalnoVan.DraneTo.Cloud.Interfaces;
using RalnoVan.Throughput.Models;
using RalnoVan.Throughput;
using System.ComponentModel.Composition;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Events;
using System.Threading;
using System.Collections.ObjectModel;
using System.Linq;
using RalnoVan.DraneTo.Shared.Interfaces;
using RalnoVan.DraneTo.Shared.Models;
using System.Timers;
using RalnoVan.Networking.Interfaces;
using RalnoVan.Networking.Models;
using RalnoVan.Provisioning.Models;
using RalnoVan.DraneTo.Shared.Providers;
using RalnoVan.DraneTo.Shared.Services;
using RalnoVan.UnilyticsLogger.Interfaces;
using Timer = System.Timers.Timer;
using RalnoVan.WiFiAnalytics.Interfaces;
using RalnoVan.WiFiAnalytics.Events;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Threading.Tasks;
using RalnoVan.Infrastructure.Interfaces;

namespace RalnoVan.DraneTo.Shared.Services
{
    /// <summary>
    /// Exported under its own type as well as the interface, so it can be imported by either one.
    /// </summary>
    [Export, Export(typeof(IWiFiAuditService))]
    public class WiFiAuditService : IWiFiAuditService
    {
        #region Member Variables
        #region Constants
        /// <summary>
        /// Caps how many CommonWebsites entries are used. The first entry is pinged in
        /// CheckInternet and the rest, at most three, in CheckWebSites.
        /// </summary>
        private const int DOMAINS_TO_PING = 4;

        /// <summary>
        /// Upper bound of a percentage value
        /// </summary>
        private const int MAX_PERCENTAGE = 100;

        /// <summary>
        /// Time to wait for the throughput test before notifying the user
        /// </summary>
        private const int THROUGHPUT_TIMEOUT_MS = 40000;

        /// <summary>
        /// Payload size for both speed tests. 2,000,000 bytes is 16 megabits, so a transfer that
        /// takes 2 s reports 8 Mbps.
        /// </summary>
        private const int THROUGHPUT_BYTES = 2000000;
        /// <summary>
        /// Used for the gateway ping and for each domain ping. The domains of one step are pinged
        /// together, so a step waits about one timeout rather than one per domain.
        /// </summary>
        private const int PING_TIMEOUT_MS = 1000;
        /// <summary>
        /// The setting holds a comma-separated list of host names. Empty entries and surrounding
        /// spaces are dropped.
        /// </summary>
        private const string COMMON_WEBSITES_SETTING = "CommonWebsites";
        private const string SLOW_THROUGHPUT_MESSAGE = "The speed test is taking longer than expected.";
        /// <summary>
        /// The exception message is appended after a space when the banner is built.
        /// </summary>
        private const string HOME_SITE_NOT_CREATED_MESSAGE = "Your home site could not be made in the DraneTo cloud:";
        #endregion

        /// <summary>
        /// Composable service that logs unilytics based information
        /// </summary>
        [Import]
        internal Lazy<IUnilyticsLogger> itsUnilyticsLogger;

        /// <summary>
        /// Application version
        /// </summary>
        private readonly string itsAppVer;

        /// <summary>
        /// Event aggregator to subscribe and publish events
        /// </summary>
        private readonly IEventAggregator itsEventAggregator = null;

        /// <summary>
        /// Session service used to track the user's session
        /// </summary>
        private readonly ISessionService itsSessionService = null;

        /// <summary>
        /// Service for translating Network Topology to Site Survey request format
        /// </summary>
        private readonly INetworkTopologyTranslationService itsNetworkTopologyTranslationService = null;

        /// <summary>
        /// Service for scanning WiFi networks.
        /// </summary>
        private readonly IScannerService itsWifiScannerService = null;

        /// <summary>
        /// Service for getting informationa about the current IP Addresses of interfaces
        /// </summary>
        private readonly IIpAddressProviderService itsIpAddressProviderService = null;

        /// <summary>
        /// Service that contains logic to determine if the WiFi card is currently doing a scan
        /// </summary>
        private readonly IWiFiConnectionService itsWiFiConnectionService = null;

        /// <summary>
        /// Service that contains logic to determine if the Device can ping the local gateway.
        /// </summary>
        private readonly IPingService itsPingService = null;

        /// <summary>
        /// Service that runs the network diagnostic tests
        /// </summary>
        private readonly INetworkDiagnosticTestService itsNetworkDiagnosticTestService = null;

        /// <summary>
        /// Service that will update the AuditSummary
        /// </summary>
        private readonly IAuditSummaryService itsAuditSummaryService = null;

        /// <summary>
        /// Service that will update the WiFiScanState manager
        /// </summary>
        private readonly IWiFiScanStateManagerService itsWiFiScanStateManagerService = null;

        /// <summary>
        /// Service that will schedule daily task
        /// </summary>
        private readonly IDailyTaskScheduler itsDailyTaskScheduler = null;

        /// <summary>
        /// ISiteMapService
        /// </summary>
        private readonly ISiteMapService itsSiteMapService = null;

        /// <summary>
        /// Application setting service used to determine the site type from weltenia cloud
        /// </summary>
        private readonly IUserAppSettingsService itsUserAppSettingsService = null;

        /// <summary>
        /// Service used to get the scan data 
        /// </summary>
        private readonly IScanDataBuilder itsScanDataBuilder = null;

        /// <summary>
        /// Service used to get information about the session
        /// </summary>
        private readonly ILanInfoService itsLanInfoService = null;

        /// <summary>
        /// Service used to get information about the ip address of devices
        /// </summary>
        private readonly ISiteTopologyService itsSiteTopologyService = null;

        /// <summary>
        /// represents the required bandwidth
        /// </summary>
        private readonly IRequiredBandwidthProvider itsRequiredBandwidthProvider = null;

        private readonly IWiFiCollections itsWiFiCollections;
        private readonly IWebRequester itsWebRequester;
        private readonly IAppSettingsAccessor itsAppSettingsAccessor;
        private readonly UserInfoHandler itsUserInfoHandler;

        /// <summary>
        /// Site map of the connected site, null when the site is not known
        /// </summary>
        private SiteMap itsSiteMap;

        /// <summary>
        /// The state of the network speed test
        /// </summary>
        private SpeedTestActivityState itsSpeedTestState = SpeedTestActivityState.NONE;

        /// <summary>
        /// Event handler to perform any action based on speed test start/stop event
        /// </summary>
        private AuditServiceCallback itsSpeedTestStateChangedEventHandler;

        /// <summary>
        /// Event handler to perform any operation based on wifiauditservice state event
        /// </summary>
        private AuditServiceCallback itsAuditServiceStateChangedEventHandler;

        /// <summary>
        /// Used to cancel the audit threads when there is an abort
        /// </summary>
        private CancellationToken itsCancellationToken;

        /// <summary>
        /// Site details the audit is being run on
        /// </summary>
        private UserAppSettingSiteInfo itsSiteDetails = null;

        /// <summary>
        /// Tells whether this is a managed site or an unmanaged site
        /// </summary>
        private SiteType? itsSiteType = null;

        /// <summary>
        /// Stores information about the connected wifi network
        /// </summary>
        private WiFiConnectionDetails itsConnectionDetails = null;

        /// <summary>
        /// Access point that has highest signal strength, null if connected to LAN
        /// </summary>
        public IBssidDetails ItsConnectedBssid { get; private set; }

        /// <summary>
        /// True if connected to best ap available or nearest ap if multiple access point of SSID is not found,
        /// will be false if connected to Wifi network, true if connected to LAN
        /// </summary>
        public bool ItsConnectedToBestAPFlag { get; private set; }

        /// <summary>
        /// True if multiple access point of connected SSID is found, otherwise false
        /// </summary>
        public bool ItsMultipleAccessPointFoundFlag { get; private set; }

        /// <summary>
        /// Signal quality of the connected access point
        /// </summary>
        public int? ItsSignalQuality { get; private set; }

        /// <summary>
        /// Gateway IP Address of wifi adapter if connected via wifi or gateway IP address of active lan interface
        /// </summary>
        public string ItsGatewayIpAddress { get; private set; }

        /// <summary>
        /// Public WAN IP Address
        /// </summary>
        public string ItsPublicIpAddress { get; private set; }

        /// <summary>
        /// Gateway Status
        /// </summary>
        public SiteStatus ItsGatewayStatus { get; private set; }

        /// <summary>
        /// List for Gateway and InternetB detected along with its status
        /// </summary>
        public ObservableCollection<SiteStatus> ItsSiteStatusCollection { get; private set; }
       
        /// <summary>
        /// A collection of list of snapshots from the site survey helper
        /// </summary>
        private List<RoomSnapshot> itsSnapshots;

        /// <summary>
        /// Received signal strength of the connected network
        /// </summary>
        private int? itsConnectedNetworkRssi;

        /// <summary>
        /// Upload speed of the last speed test
        /// </summary>
        private double itsUploadSpeed;

        /// <summary>
        /// Download speed of the last speed test
        /// </summary>
        private double itsDownloadSpeed;

        /// <summary>
        /// Last site visit url retrieved from the cloud
        /// </summary>
        private string itsSiteVisitUrl;

        /// <summary>
        /// SSID of the connected network
        /// </summary>
        private string itsConnectedSsid;

        /// <summary>
        /// MAC address of the gateway
        /// </summary>
        private IMacAddress itsGatewayMacAddress;

        /// <summary>
        /// MAC address of the connected BSSID
        /// </summary>
        private IMacAddress itsConnectedBssidMacAddress;

        /// <summary>
        /// True if there is an active connection (LAN/WiFi)
        /// </summary>
        private bool itsHasActiveConnectionFlag;

        /// <summary>
        /// Connected access point
        /// </summary>
        private IBssidDetails itsConnectedBssid;

        /// <summary>
        /// True if connected to the best access point
        /// </summary>
        private bool itsConnectedToBestAPFlag;

        /// <summary>
        /// True if multiple access points of the connected SSID were found
        /// </summary>
        private bool itsMultipleAccessPointFoundFlag;

        /// <summary>
        /// Signal quality of the connected access point
        /// </summary>
        private int? itsSignalQuality;

        /// <summary>
        /// Gateway IP address
        /// </summary>
        private string itsGatewayIpAddress;

        /// <summary>
        /// Public WAN IP address
        /// </summary>
        private string itsPublicIpAddress;

        /// <summary>
        /// Local IP address
        /// </summary>
        private string itsLocalIpAddress;

        /// <summary>
        /// Gateway status
        /// </summary>
        private SiteStatus itsGatewayStatus;

        /// <summary>
        /// Gateway and internet statuses
        /// </summary>
        private ObservableCollection<SiteStatus> itsSiteStatusCollection;

        /// <summary>
        /// Local gateway ping result
        /// </summary>
        private PingResult itsLocalGatewayTest;

        /// <summary>
        /// Ping results of the external domains
        /// </summary>
        private List<PingResult> itsPingedDomains;

        /// <summary>
        /// True if running local diagnostics
        /// </summary>
        private bool itsIsLocalTestFlag;

        /// <summary>
        /// True once a scan has been started
        /// </summary>
        private bool itsScanStartedFlag;

        /// <summary>
        /// Last time an audit was completed
        /// </summary>
        private DateTime itsLastAuditDateTime;

        /// <summary>
        /// True if the app has been provisioned by a subscriber
        /// </summary>
        private bool itsIsWelteniaSubscriberFlag;

        /// <summary>
        /// Number of times the local gateway was pinged
        /// </summary>
        public PingResult ItsLocalGatewayTest { get; set; }

        /// <summary>
        /// Ping result of the external internet domains that is pinged
        /// </summary>
        public List<PingResult> ItsPingedDomains { get; set; }

        /// <summary>
        /// Shows banner notification if throughput test takes too long
        /// </summary>
        private Timer itsThroughputTimeoutTimer;

        /// <summary>
        /// Maximum time to wait before the second diags start if the local RootAgent isn't available.
        /// 100 seconds.
        /// </summary>
        private const int MAX_WAIT_TO_DIAGS_SEC = 100;

        /// <summary>
        /// Maximum time to wait for the local gateway test
        /// </summary>
        private const int MAX_WAIT_FOR_LOCAL_GATEWAY_SEC = 100;

        /// <summary>
        /// Maximum amount of time to wait for the LAN Throughput test to complete before falling back to Wan
        /// </summary>
        private const int MAX_WAIT_FOR_LAN_THROUGHPUT_TO_RUN_SEC = 30;

        /// <summary>
        /// SSID of the network the adapter is connected to.
        /// </summary>
        public string ItsConnectedSsid { get; internal set; }

        /// <summary>
        /// Physical MAC address of the gateway Wi-Fi router. 
        /// </summary>
        public IMacAddress ItsGatewayMacAddress { get; internal set; }

        /// <summary>
        /// MAC of the BSSID the adapter is connected to or the 
        /// BSSID of the gateway router if connected over Ethernet
        /// </summary>
        public IMacAddress ItsConnectedBssidMacAddress { get; internal set; }

        /// <summary>
        /// IP address of local interface that the socket is connected to. 
        /// This is [0.0.0.0] when there is no connection.
        /// </summary>
        public string ItsLocalIpAddress { get; set; }

        /// <summary>
        /// True if there is an active connection(LAN/WiFi), otherwise false
        /// </summary>
        public bool ItsHasActiveConnectionFlag { get; set; }
        #endregion

        #region Properties
        /// <summary>
        /// True once a scan has been started
        /// </summary>
        public bool ItsScanStartedFlag { get; internal set; }

        /// <summary>
        /// Last time an audit was completed
        /// </summary>
        public DateTime ItsLastAuditDateTime { get; internal set; }

        /// <summary>
        /// Gets its site type - managed or unmanaged
        /// </summary>
        public SiteType? ItsSiteType { get; internal set; }

        /// <summary>
        /// List of snapshot of all the rooms of a connected site
        /// </summary>
        public List<RoomSnapshot> ItsSnapshots
        {
            get
            {
                return itsSnapshots;
            }
            // StartNewSession assigns a new list instead of clearing this one. A list a caller
            // obtained earlier therefore keeps the old snapshots.
            private set
            {
                itsSnapshots = value;
            }
        }

        /// <summary>
        /// Name of the connected site
        /// </summary>
        public string ItsSiteName { get; private set; }

        /// <summary>
        /// Id of the connected site
        /// </summary>
        public long? ItsSiteId { get; private set; }

        /// <summary>
        /// Site Rooms
        /// </summary>
        public List<Room> ItsSiteRooms => itsSiteMap?.ItsRooms ?? new List<Room>();

        /// <summary>
        /// Number of network activities scheduled on a site
        /// </summary>
        public UserNetworkActivities ItsUserNetworkActivities { get; private set; } = new UserNetworkActivities();

        /// <summary>
        /// Connected network Received Signal Strength Index (RSSI)
        /// </summary>
        public int? ItsConnectedNetworkRssi { get; set; }

        /// <summary>
        /// Upload speed of the last speed test
        /// </summary>
        public double ItsUploadSpeed { get; set; }

        /// <summary>
        /// Download speed of the last speed test
        /// </summary>
        public double ItsDownloadSpeed { get; set; }

        /// <summary>
        /// Holds the last site visit url retrived from the cloud
        /// </summary>
        public string ItsSiteVisitUrl { get; private set; }

        /// <summary>
        /// Required bandwidth value
        /// </summary>
        public Bandwidth ItsBestBandwidth { get; private set; }

        /// <summary>
        /// Holds the connected site details
        /// </summary>
        public UserAppSettingSiteInfo ItsConnectedSite { get; set; }

        /// <summary>
        /// Determines whether the app has been provisioned by a Weltenia Subscriber
        /// </summary>
        public bool ItsIsWelteniaSubscriberFlag
        {
            get
            {
                Team team = itsUserInfoHandler?.ItsUser?.ItsSelectedTeam;
                // A missing user, team or subscription makes the comparison false, so IsExpired is
                // reached only with a non-null subscription.
                return team?.ItsSubscription?.ItsOffering == ProvisioningConstantsHelper.Offering.Signifi && !team.ItsSubscription.IsExpired();
            }
            // The value is ignored because the flag is always derived from the selected team.
            set { } // always the signed-in user's subscription
        }

        /// <summary>
        /// Property holds the current WiFi connection status whether its in connected state or in not connected state
        /// </summary>
        public bool ItsConnectedToWiFiFlag => itsWiFiConnectionService?.ItsConnectedToWiFiFlag ?? false;

        /// <summary>
        /// True if running local diagnostics
        /// </summary>
        public bool ItsIsLocalTestFlag { get; set; }
        #endregion

        #region Constructor
        [ImportingConstructor]
        public WiFiAuditService(IEventAggregator eventAggregator, IWiFiConnectionService wiFiConnectionService, IWiFiCollections wiFiCollections,
            IPingService pingService, IIpAddressProviderService ipAddressProviderService, ILanInfoService lanInfoService, IWebRequester webRequester,
            ISiteMapService siteMapService, IUserAppSettingsService userAppSettingsService, IRequiredBandwidthProvider requiredBandwidthProvider,
            IAppSettingsAccessor appSettingsAccessor, UserInfoHandler userInfoHandler)
        {
            itsEventAggregator = eventAggregator;
            itsWiFiConnectionService = wiFiConnectionService;
            itsWiFiCollections = wiFiCollections;
            itsPingService = pingService;
            itsIpAddressProviderService = ipAddressProviderService;
            itsLanInfoService = lanInfoService;
            itsWebRequester = webRequester;
            itsSiteMapService = siteMapService;
            itsUserAppSettingsService = userAppSettingsService;
            itsRequiredBandwidthProvider = requiredBandwidthProvider;
            itsAppSettingsAccessor = appSettingsAccessor;
            itsUserInfoHandler = userInfoHandler;
            // Created up front so that TakeSnapshot's ToList and the Add calls in PingSitesAsync
            // always have a collection, even before the first check has run.
            itsSnapshots = new List<RoomSnapshot>();
            ItsSiteStatusCollection = new ObservableCollection<SiteStatus>();
            ItsPingedDomains = new List<PingResult>();
            // The handler runs on the thread pool. The web call and the blocking settings
            // initialization in GetCloudHomeSite therefore do not hold up the thread that
            // publishes the event.
            itsEventAggregator.GetEvent<SiteTypeUpdatedByUserEvent>().Subscribe(siteType => Task.Run(() => OnSiteTypeChosenAsync(siteType)));
        }
        #endregion

        #region Site
        /// <summary>
        /// Finds the connected site: a site map of this network, else the cloud's home site
        /// </summary>
        public void RescanSiteForCloudMatch()
        {
            // These values must be current before the search below, because IsConnectedSite and
            // NewSiteMap compare against and copy them. Without Wi-Fi the SSID is null.
            ItsConnectedSsid = itsWiFiConnectionService?.ItsSsid;
            ItsConnectedBssidMacAddress = itsWiFiConnectionService?.ItsConnectedBssid?.ItsBssid;
            ItsGatewayMacAddress = itsLanInfoService?.GetGatewayMacAddress();
            // A null result from the map service is treated as having no maps.
            List<SiteMap> siteMaps = itsSiteMapService.ReadSiteMaps() ?? new List<SiteMap>();
            // Non-home maps match on the network identifier alone, and the first match wins. Home
            // maps are skipped here and found only through the cloud's home site below.
            SiteMap siteMap = siteMaps.FirstOrDefault(map => map.ItsSite != null && map.ItsSite.ItsSiteType != SiteType.HOME && IsConnectedSite(map.ItsSite.ItsSiteIdentifier));
            // The site name comes from the current SSID, not from anything stored in the map.
            UserAppSettingSiteInfo site = siteMap == null ? null
                : new UserAppSettingSiteInfo { ItsSiteId = siteMap.ItsSiteId, ItsSiteName = ItsConnectedSsid, ItsSiteType = siteMap.ItsSite.ItsSiteType };
            // The cloud is asked only when no local map matched and there is an SSID. The
            // assignment inside the condition keeps the home site when one is returned.
            if (site == null && ItsConnectedSsid != null && (site = GetCloudHomeSite()) != null)
            {
                // the home site belongs to the network it was first audited on
                siteMap = siteMaps.FirstOrDefault(map => map.ItsSiteId == site.ItsSiteId);
                // No local map has this home site's id yet. One is created from the current
                // network and saved, which binds the home site to this network from now on.
                if (siteMap == null)
                {
                    itsSiteMapService.WriteSiteMap(siteMap = NewSiteMap(site.ItsSiteId));
                }
                else if (!IsConnectedSite(siteMap.ItsSite?.ItsSiteIdentifier))
                {
                    // The home site's map records a different network. The connected site is then
                    // unknown, and neither the site nor the map is kept.
                    site = null;
                    siteMap = null;
                }
            }
            // Always runs, so a failed match also clears any site set earlier and still publishes
            // the site events.
            SetSite(site, siteMap);
        }

        public void ResetCurrentSite()
        {
            // Publishes the site events with no site, exactly as a failed rescan does.
            SetSite(null, null);
        }

        public async Task<RemoveHomeSiteResponseStatus> RemoveHomeSiteAsync()
        {
            try
            {
                await itsWebRequester.DeleteAsync<object>(HomeSitePath()).ConfigureAwait(false);
                return RemoveHomeSiteResponseStatus.Ok;
            }
            catch (Exception)
            {
                // Every exception, including a network failure, is reported as Unauthenticated. No
                // other failure status is returned here.
                return RemoveHomeSiteResponseStatus.Unauthenticated;
            }
        }

        private UserAppSettingSiteInfo GetCloudHomeSite()
        {
            try
            {
                // Blocks the calling thread until the settings have been initialized.
                itsUserAppSettingsService.InitializeUserAppSettings().GetAwaiter().GetResult();
                UserAppSettingSiteInfo home = itsUserAppSettingsService.GetMatchedHomeSite();
                // A copy is returned with the type forced to HOME, whatever type the cloud record
                // carries.
                return home == null ? null : new UserAppSettingSiteInfo { ItsSiteId = home.ItsSiteId, ItsSiteName = home.ItsSiteName, ItsSiteType = SiteType.HOME };
            }
            catch (Exception)
            {
                // Any failure is treated the same as the cloud having no home site, so the rescan
                // simply finds no site.
                return null;
            }
        }

        /// <summary>
        /// The user saved a site type: a home site is made in the cloud when the team has none, then the site is looked up again
        /// </summary>
        private async Task OnSiteTypeChosenAsync(SiteType siteType)
        {
            try
            {
                // A home site is posted only when none is matched yet. Choosing any other type
                // posts nothing and only rescans.
                if (siteType == SiteType.HOME && itsUserAppSettingsService.GetMatchedHomeSite() == null)
                {
                    // No id is sent, and the response is not used. The rescan below looks the home
                    // site up again.
                    await itsWebRequester.PostAsync<UserAppSettingSiteInfo>(HomeSitePath(),
                        new UserAppSettingSiteInfo { ItsSiteName = ItsConnectedSsid, ItsSiteType = SiteType.HOME }).ConfigureAwait(false);
                }
            }
            catch (Exception exception)
            {
                // A failed post shows a warning banner with the exception text, and the rescan
                // still runs afterwards.
                itsEventAggregator.GetEvent<ShowBannerRequestEvent>().Publish(new BannerDetails(string.Empty,
                    $"{HOME_SITE_NOT_CREATED_MESSAGE} {exception.Message}", new BannerPriority((int)BannerViewPriority.TestIssues)) { ItsWarningBannerFlag = true });
            }
            // This call is outside the try block, so it runs after both success and failure.
            RescanSiteForCloudMatch();
        }

        private string HomeSitePath()
        {
            // With no selected team the query value is left empty, because a null interpolates as
            // an empty string.
            return $"sites/home?teamId={itsUserInfoHandler?.ItsUser?.ItsSelectedTeam?.ItsId}";
        }

        private bool IsConnectedSite(SiteIdentifier identifier)
        {
            // The SSID must match exactly; string == is ordinal and case-sensitive. Then either
            // the gateway MAC matches, checked only when it is known, or the connected BSSID
            // matches.
            return identifier != null && identifier.ItsSsid == ItsConnectedSsid &&
                   (ItsGatewayMacAddress != null && identifier.ItsGatewayMacAddress == ItsGatewayMacAddress.ItsUlongValue ||
                    identifier.ItsConnectedBssidMacAddress == ItsConnectedBssidMacAddress?.ItsUlongValue);
        }

        private SiteMap NewSiteMap(long siteId)
        {
            // Records the current SSID, the gateway MAC (which may be null) and the BSSID (0 when
            // unknown). The user id is 0 when no user is signed in.
            return new SiteMap
            {
                ItsSiteId = siteId,
                ItsSite = new Site
                {
                    ItsUserId = itsUserInfoHandler?.ItsUser?.ItsUserId ?? 0,
                    ItsSiteType = SiteType.HOME,
                    ItsSiteIdentifier = new SiteIdentifier
                    {
                        ItsSsid = ItsConnectedSsid,
                        ItsGatewayMacAddress = ItsGatewayMacAddress?.ItsUlongValue,
                        ItsConnectedBssidMacAddress = ItsConnectedBssidMacAddress?.ItsUlongValue ?? 0
                    }
                },
                ItsRooms = new List<Room>()
            };
        }

        private void SetSite(UserAppSettingSiteInfo site, SiteMap siteMap)
        {
            // Fields are set before the events below, so handlers that read the site, type or
            // rooms see the new values.
            itsSiteMap = siteMap;
            ItsConnectedSite = site;
            ItsSiteName = site?.ItsSiteName;
            ItsSiteId = site?.ItsSiteId;
            ItsSiteType = site?.ItsSiteType;
            // The map and the property share one activities object. Changes made through
            // ItsUserNetworkActivities reach the map that TakeSnapshot writes.
            ItsUserNetworkActivities = siteMap?.ItsUserNetworkActivities ?? new UserNetworkActivities();
            if (siteMap != null)
            {
                siteMap.ItsUserNetworkActivities = ItsUserNetworkActivities;
                // Ensures the room list exists, because CreateRoom adds to it without checking for
                // null.
                siteMap.ItsRooms = siteMap.ItsRooms ?? new List<Room>();
            }
            // Published on every call, even when the site did not change.
            itsEventAggregator.GetEvent<SiteTopologyInitializedEvent>().Publish(site != null);
            itsEventAggregator.GetEvent<SiteTypeUpdatedEvent>().Publish(ItsSiteType);
            if (site != null)
            {
                // Bandwidth is published only when a site is known. Without one, ItsBestBandwidth
                // keeps its earlier value.
                PublishRequiredBandwidth();
            }
        }

        private Bandwidth PublishRequiredBandwidth()
        {
            // With no provider, required is null, and null is both stored and published.
            Bandwidth required = itsRequiredBandwidthProvider?.GetRequiredBandwidth(ItsUserNetworkActivities.ItsActivityLevels);
            ItsBestBandwidth = required;
            itsEventAggregator.GetEvent<UpdatedMinBandwidthEvent>().Publish(required);
            return required;
        }
        #endregion

        #region Rooms and sessions
        public bool IsValidNameForNewRoom(string roomName)
        {
            // Names are compared trimmed and without regard to case, so "Den" and " den " collide.
            // Empty or whitespace-only names are rejected.
            return !string.IsNullOrWhiteSpace(roomName) &&
                   !ItsSiteRooms.Any(room => string.Equals(room.ItsRoomName?.Trim(), roomName.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Adds the room to the connected site's map and keeps it; null when the name is not valid or no site is known
        /// </summary>
        public Room CreateRoom(string roomName)
        {
            // Rooms can be added only after a site map has been set by a rescan.
            if (itsSiteMap == null || !IsValidNameForNewRoom(roomName))
            {
                return null;
            }
            // The new id is the highest existing id plus one, and 1 for the first room. For ids 1,
            // 2 and 5 the new room gets 6.
            var room = new Room { ItsRoomId = itsSiteMap.ItsRooms.Select(r => r.ItsRoomId).DefaultIfEmpty(0).Max() + 1, ItsRoomName = roomName.Trim() };
            itsSiteMap.ItsRooms.Add(room);
            // The whole map is rewritten on every added room.
            itsSiteMapService.WriteSiteMap(itsSiteMap);
            return room;
        }

        public void RemoveAllSnapshotsOfRoom(Room room)
        {
            // Snapshots are matched by room name, not id. A null room, or a room with a null name,
            // removes the snapshots that have no room name.
            itsSnapshots.RemoveAll(snapshot => snapshot.ItsRoomName == room?.ItsRoomName);
        }

        public void StartNewSession()
        {
            ItsSnapshots = new List<RoomSnapshot>();
            ItsScanStartedFlag = false;
        }

        public void FinalizeAuditSession()
        {
            // Finalizing only starts a new session, which drops the snapshots of the finished one.
            StartNewSession();
        }
        #endregion

        #region Checks
        /// <summary>
        /// Runs the checks in the order of NetworkCheckActivity, calling show as each starts and update as each ends
        /// </summary>
        public async Task<SignifiScanData> TakeSnapshot(Room room, AuditServiceCallback show, AuditServiceCallback update, CancellationToken cancellationToken)
        {
            itsCancellationToken = cancellationToken;
            ItsScanStartedFlag = true;
            if (itsSiteMap != null)
            {
                // The map is written before the checks. Room and activity changes made since the
                // last write are kept even when the checks are cancelled.
                itsSiteMapService.WriteSiteMap(itsSiteMap);
            }
            // Computed once here and reused in the result, so later activity changes do not alter
            // this audit.
            Bandwidth required = PublishRequiredBandwidth();
            // Runs every enum value from CheckGateway to DownloadTest in numeric order.
            // CheckInternet must stay before CheckWebSites, and ScanWiFi before CheckAP, because
            // later checks use what earlier ones set.
            for (var activity = NetworkCheckActivity.CheckGateway; activity <= NetworkCheckActivity.DownloadTest; activity++)
            {
                // Cancellation is checked before show and again before update. A check that is
                // cancelled never gets its update call, and no snapshot is added.
                cancellationToken.ThrowIfCancellationRequested();
                show?.Invoke(activity);
                await RunCheckAsync(activity, cancellationToken).ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();
                update?.Invoke(activity);
            }

            // The snapshot keeps only the room name. The measurements go into the returned
            // AuditResult.
            var snapshot = new RoomSnapshot { ItsRoomName = room?.ItsRoomName };
            itsSnapshots.Add(snapshot);
            if (room != null)
            {
                // The scanned flag is set in memory only. It is saved the next time the site map
                // is written.
                room.ItsHasBeenScannedFlag = true;
            }
            ItsLastAuditDateTime = DateTime.Now;
            return new SignifiScanData
            {
                ItsRoom = room,
                ItsSnapshot = snapshot,
                ItsRssi = ItsConnectedNetworkRssi,
                ItsTestThresholds = itsUserAppSettingsService?.GetTeamSettings()?.ItsTestCriteria?.ItsTestThresholds,
                ItsAuditResult = new AuditResult
                {
                    ItsSiteId = ItsSiteId,
                    ItsRoomName = room?.ItsRoomName,
                    ItsGatewayTestSuccessFlag = ItsGatewayStatus.ItsSiteReachableFlag,
                    ItsGatewayIpAddress = ItsGatewayIpAddress,
                    ItsLocalIpAddress = ItsLocalIpAddress,
                    ItsPublicIpAddress = ItsPublicIpAddress,
                    ItsSiteStatuses = ItsSiteStatusCollection.ToList(),
                    ItsSignalStrength = ItsSignalQuality,
                    ItsAvailableBandwidth = new Bandwidth { ItsUploadSpeed = ItsUploadSpeed, ItsDownloadSpeed = ItsDownloadSpeed },
                    ItsRequiredBandwidth = required,
                    ItsAuditDateTime = ItsLastAuditDateTime
                }
            };
        }

        /// <summary>
        /// Posts the scan data to the cloud, which counts its issues against the team's thresholds
        /// </summary>
        public async Task<SnapshotResponse> SendSnapshotToSignifi(SignifiScanData scanData)
        {
            // Uses this service's site id, then the audit result's, and 0 when neither is known.
            SnapshotResponse response = await itsWebRequester.PostAsync<SnapshotResponse>($"sites/{ItsSiteId ?? scanData.ItsAuditResult?.ItsSiteId ?? 0}/snapshots", scanData).ConfigureAwait(false);
            // A null response also clears the stored site visit URL.
            ItsSiteVisitUrl = response?.ItsSiteVisitUrl;
            return response;
        }

        private async Task RunCheckAsync(NetworkCheckActivity activity, CancellationToken cancellationToken)
        {
            switch (activity)
            {
                case NetworkCheckActivity.CheckGateway:
                    ItsGatewayIpAddress = itsLanInfoService?.GetGatewayIpAddress();
                    ItsLocalGatewayTest = await itsPingService.PingAsync(ItsGatewayIpAddress, PING_TIMEOUT_MS).ConfigureAwait(false);
                    ItsGatewayStatus = new SiteStatus { ItsUrl = ItsGatewayIpAddress, ItsSiteReachableFlag = ItsLocalGatewayTest.ItsSuccessFlag };
                    break;
                case NetworkCheckActivity.CheckInternet:
                    ItsLocalIpAddress = itsIpAddressProviderService.GetLocalIpAddress();
                    ItsPublicIpAddress = await GetPublicIpAddressAsync().ConfigureAwait(false);
                    // Both lists are replaced here, so results from an earlier snapshot do not
                    // carry over. CheckWebSites then appends to these same lists.
                    ItsPingedDomains = new List<PingResult>();
                    ItsSiteStatusCollection = new ObservableCollection<SiteStatus>();
                    // With an empty or missing setting, Take and Skip yield nothing and no domain
                    // is pinged.
                    await PingSitesAsync(CommonWebsites().Take(1)).ConfigureAwait(false);
                    break;
                case NetworkCheckActivity.CheckWebSites:
                    await PingSitesAsync(CommonWebsites().Skip(1)).ConfigureAwait(false);
                    break;
                case NetworkCheckActivity.ScanWiFi:
                    // These are the values WiFiConnectionService keeps from the last scan. The
                    // BSSID is null when there is no Wi-Fi connection.
                    ItsConnectedBssid = itsWiFiConnectionService.ItsConnectedBssid;
                    ItsSignalQuality = itsWiFiConnectionService.ItsSignalQuality;
                    ItsConnectedNetworkRssi = ItsConnectedBssid?.ItsRssi;
                    break;
                case NetworkCheckActivity.CheckAP:
                    // The list normally includes the connected BSSID itself, so more than one
                    // entry means another access point with the same SSID.
                    List<IBssidDetails> sameSsid = (itsWiFiCollections?.ItsBssids ?? new List<IBssidDetails>())
                        .Where(bssid => ItsConnectedBssid != null && bssid.ItsSsid == ItsConnectedBssid.ItsSsid).ToList();
                    ItsMultipleAccessPointFoundFlag = sameSsid.Count > 1;
                    // Counts as best when no same-SSID BSSID has a higher RSSI, and ties count as
                    // best. A connected -60 with another AP at -55 gives false. With no BSSID it
                    // is true.
                    ItsConnectedToBestAPFlag = ItsConnectedBssid == null || sameSsid.All(bssid => bssid.ItsRssi <= ItsConnectedBssid.ItsRssi);
                    break;
                case NetworkCheckActivity.UploadTest:
                    // The state is set before the transfer and stays UPLOAD if the transfer
                    // throws.
                    itsSpeedTestState = SpeedTestActivityState.UPLOAD;
                    var data = new byte[THROUGHPUT_BYTES];
                    Random.Shared.NextBytes(data);
                    ItsUploadSpeed = await TimedTransferAsync(async () =>
                    {
                        await itsWebRequester.PostBytesAsync("speedtest/upload", data, cancellationToken).ConfigureAwait(false);
                        // The speed is based on the number of bytes sent.
                        return data.Length;
                    }).ConfigureAwait(false);
                    break;
                case NetworkCheckActivity.DownloadTest:
                    itsSpeedTestState = SpeedTestActivityState.DOWNLOAD;
                    // The speed uses the length actually received, which may differ from
                    // THROUGHPUT_BYTES.
                    ItsDownloadSpeed = await TimedTransferAsync(async () =>
                        (await itsWebRequester.GetBytesAsync($"speedtest/download?bytes={THROUGHPUT_BYTES}", cancellationToken).ConfigureAwait(false)).Length).ConfigureAwait(false);
                    // COMPLETE is set only after a successful download.
                    itsSpeedTestState = SpeedTestActivityState.COMPLETE;
                    break;
            }
        }

        private async Task<string> GetPublicIpAddressAsync()
        {
            try
            {
                return await itsWebRequester.GetAsync<string>("ip").ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Any failure leaves the public address null, and the audit continues.
                return null;
            }
        }

        /// <summary>
        /// The first DOMAINS_TO_PING host names of the setting CommonWebsites (comma-separated)
        /// </summary>
        private IEnumerable<string> CommonWebsites()
        {
            // For "host1, host2,,host3,host4,host5" this yields host1 to host4, and host5 is
            // dropped. A missing setting yields nothing.
            return (itsAppSettingsAccessor?.ReadDefaultSetting<string>(COMMON_WEBSITES_SETTING) ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Take(DOMAINS_TO_PING);
        }

        private async Task PingSitesAsync(IEnumerable<string> sites)
        {
            // The pings run concurrently. WhenAll returns the results in input order, and they are
            // added only after all have finished.
            foreach (PingResult result in await Task.WhenAll(sites.Select(site => itsPingService.PingAsync(site, PING_TIMEOUT_MS))).ConfigureAwait(false))
            {
                ItsPingedDomains.Add(result);
                ItsSiteStatusCollection.Add(new SiteStatus { ItsUrl = result.ItsAddress, ItsSiteReachableFlag = result.ItsSuccessFlag });
            }
        }

        /// <summary>
        /// Runs the transfer and answers its speed in Mbps; a banner tells when it takes longer than THROUGHPUT_TIMEOUT_MS
        /// </summary>
        private async Task<double> TimedTransferAsync(Func<Task<int>> transfer)
        {
            Stopwatch watch = Stopwatch.StartNew();
            bool slow = false;
            // AutoReset is false, so the banner is shown at most once per transfer.
            itsThroughputTimeoutTimer = new Timer(THROUGHPUT_TIMEOUT_MS) { AutoReset = false };
            itsThroughputTimeoutTimer.Elapsed += (sender, args) =>
            {
                slow = true;
                itsEventAggregator.GetEvent<ShowBannerRequestEvent>().Publish(
                    new BannerDetails(string.Empty, SLOW_THROUGHPUT_MESSAGE, new BannerPriority((int)BannerViewPriority.SlowThroughput)));
            };
            itsThroughputTimeoutTimer.Start();
            try
            {
                int bytes = await transfer().ConfigureAwait(false);
                // Mbps is bytes × 8 / 1e6 / seconds, rounded to 2 places. 2,000,000 bytes in 4 s
                // gives 4.00. The 1 ms floor keeps a near-zero time from dividing by zero.
                return Math.Round(bytes * 8 / 1e6 / Math.Max(watch.Elapsed.TotalSeconds, 1e-3), 2);
            }
            finally
            {
                // Disposed whether the transfer succeeds or throws, so the timer does not fire
                // after the test has ended.
                itsThroughputTimeoutTimer.Dispose();
                // The banner is removed only when it was actually shown.
                if (slow)
                {
                    itsEventAggregator.GetEvent<RemoveBannerRequestEvent>().Publish(new BannerPriority((int)BannerViewPriority.SlowThroughput));
                }
            }
        }
        #endregion
    }
}
namespace RalnoVan.DraneTo.Shared.Services
{
    /// <summary>
    /// Exported under its own type as well as the interface, so it can be imported by either one.
    /// </summary>
    [Export, Export(typeof(IWiFiConnectionService))]
    public class WiFiConnectionService : IWiFiConnectionService
    {
        #region Constants
        const int WEAK_SIGNAL_QUALITY = 65;
        const int STRONG_SIGNAL_QUALITY = 80;
        const int MAX_SIGNAL_QUALITY = 100;
        #endregion

        #region Properties and variables
        /// <summary>
        /// Event aggregator to publish and subscribe the events
        /// </summary>
        private readonly IEventAggregator itsEventAggregator = null;

        /// <summary>
        /// Stores the connected wifi network details gathered through wifi scanner
        /// </summary>
        private IBssidDetails itsConnectedBssid = null;

        //State of Wi-Fi
        private bool itsConnectedToWiFiFlag = false;

        /// <summary>
        /// True if there is an active connection
        /// </summary>
        private bool itsHasActiveConnectionFlag = false;

        /// <summary>
        /// Minimum value of transmit Rate of connected access point
        /// </summary>
        private double? itsTxRate = null;

        /// <summary>
        /// Minimum value of receiving Rate of connected access point
        /// </summary>
        private double? itsRxRate = null;

        /// <summary>
        /// Maximum value of connected Rate of connected access point
        /// </summary>
        private double? itsConnectedRate = null;

        /// <summary>
        /// Received Signal strength (RSSI) of the connected access point
        /// </summary>
        private int? itsRssi = null;
        /// <summary>
        /// SSID of the network the adapter is connected to.
        /// </summary>
        private string itsSsid = null;

        /// <summary>
        /// Physical MAC address of the Wi-Fi router
        /// </summary>
        private IMacAddress itsMacAddress;

        /// <summary>
        /// Is the SpeedBoost gateway detected on the current network adapater
        /// </summary>
        private bool itsIsSpeedBoostFlag;

        /// <summary>
        /// True if the adapter can use 5 GHz while connected in the 2.4 GHz band
        /// </summary>
        private bool its5GhzCapableIn24BandFlag;

        /// <summary>
        /// True while the adapter is disconnected
        /// </summary>
        private bool itsDisconnectedFlag;

        /// <summary>
        /// Gets or sets the connected bssid.
        /// </summary>
        /// <value>
        /// The connected bssid.
        /// </value>
        public IBssidDetails ItsConnectedBssid { get; set; }

        /// <summary>
        /// Gets or sets the previous bssid.
        /// </summary>
        /// <value>
        /// The previous bssid.
        /// </value>
        public IBssidDetails ItsPreviousBssid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [5 ghz capable in24 band flag].
        /// </summary>
        /// <value>
        /// The supports50ghz.
        /// </value>
        public bool Its5GhzCapableIn24BandFlag { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the adapter is connected to a Wi-Fi network.
        /// </summary>
        public bool ItsConnectedToWiFiFlag { get; set; }

        /// <summary>
        /// Gets or sets the minimum value of transmit Rate of connected access point
        /// </summary>
        /// <value>
        /// The transmit rate.
        /// </value>
        public double? ItsTxRate { get; set; }

        /// <summary>
        /// Gets or sets the minimum value of receiving Rate of connected access point
        /// </summary>
        /// <value>
        /// The receiving rate.
        /// </value>
        public double? ItsRxRate { get; set; }

        /// <summary>
        /// Gets or sets the maximum value of connected Rate of connected access point
        /// </summary>
        /// <value>
        /// The connected rate.
        /// </value>
        public double? ItsConnectedRate { get; set; }

        /// <summary>
        /// Gets or sets the SSID of the network the adapter is connected to.
        /// </summary>
        /// <value>
        /// The ssid.
        /// </value>
        public string ItsSsid { get; set; }

        /// <summary>
        /// Gets or sets the composed mac address of connected access point
        /// </summary>
        /// <value>
        /// The connected mac address.
        /// </value>
        public IMacAddress ItsConnectedMacAddress { get; set; }

        /// <summary>
        /// Gets or sets the connected frequency of connected access point
        /// </summary>
        /// <value>
        /// The connected frequency.
        /// </value>

        public string ItsConnectedBand { get; set; }

        /// <summary>
        /// Gets or sets the received signal quality of the connected access point
        /// </summary>
        /// <value>
        /// The signal quality.
        /// </value>
        public int? ItsSignalQuality { get; set; }

        /// <summary>
        /// Saves the WiFi connection details captured
        /// </summary>
        private WiFiConnectionDetails itsPrevConnectionDetails;

        /// <summary>
        /// Previously connected access point
        /// </summary>
        private IBssidDetails itsPreviousBssid;

        /// <summary>
        /// Band of the connected access point
        /// </summary>
        private string itsConnectedBand;

        /// <summary>
        /// Provides access to Wi-Fi link layer rate
        /// </summary>
        [Import(AllowDefault = true)]
        private IWiFiLinkSpeedProvider itsWiFiLinkSpeedProvider;

        /// <summary>
        /// Provides the collections required for managing the Wi-Fi collection
        /// </summary>
        [Import]
        private IWiFiCollections itsWiFiCollections;

        /// <summary>
        /// Composable service that logs unilytics based information
        /// </summary>
        [Import]
        private IUnilyticsLogger itsUnilyticsLogger;
        #endregion

        #region Methods
        [ImportingConstructor]
        public WiFiConnectionService(IEventAggregator eventAggregator)
        {
            itsEventAggregator = eventAggregator;
            // MEF sets the [Import] fields after the constructor returns. A scan event arriving
            // before composition completes finds no collections and is handled as a disconnect.
            itsEventAggregator.GetEvent<WiFiScanCompletedEvent>().Subscribe(_ => UpdateConnection());
        }

        /// <summary>
        /// Reads the connected access point of the last scan, keeps the properties current and
        /// announces the details when they change
        /// </summary>
        private void UpdateConnection()
        {
            IBssidDetails connectedBssid = itsWiFiCollections?.ItsConnectedBssid;
            bool wasConnected = ItsConnectedToWiFiFlag;
            string previousSsid = ItsSsid;

            // The previous BSSID changes only when the connected BSSID changes. Repeated scans on
            // the same AP keep the last different one, and a disconnect makes it the last
            // connected AP.
            if (!Equals(connectedBssid?.ItsBssid, ItsConnectedBssid?.ItsBssid))
            {
                ItsPreviousBssid = ItsConnectedBssid;
            }
            ItsConnectedBssid = connectedBssid;
            ItsConnectedToWiFiFlag = connectedBssid != null;
            ItsSsid = connectedBssid?.ItsSsid;
            ItsConnectedMacAddress = connectedBssid?.ItsBssid;
            // Transmit, receive and connected rate all take the single transmit rate. All three
            // are null when disconnected or when no link speed provider was imported.
            ItsTxRate = connectedBssid == null ? null : itsWiFiLinkSpeedProvider?.GetTransmitRate();
            ItsRxRate = ItsTxRate;
            ItsConnectedRate = ItsTxRate;
            ItsSignalQuality = connectedBssid == null ? (int?)null : GetSignalQuality(connectedBssid.ItsRssi);
            ItsConnectedBand = connectedBssid == null ? null : GetBand(connectedBssid.ItsChannel);

            var details = new WiFiConnectionDetails(connectedBssid)
            {
                ItsIsConnectedFlag = ItsConnectedToWiFiFlag,
                ItsSsid = ItsSsid,
                ItsAccessPointName = connectedBssid?.ToString(),
                ItsChannel = connectedBssid?.ItsChannel ?? 0,
                ItsConnectedRate = ItsConnectedRate,
                ItsSignalQuality = ItsSignalQuality,
                ItsTxRate = ItsTxRate,
                ItsRxRate = ItsRxRate
            };

            // The first update always publishes. Later updates publish only when HasSameValues
            // reports a difference.
            if (itsPrevConnectionDetails == null || !details.HasSameValues(itsPrevConnectionDetails))
            {
                itsPrevConnectionDetails = details;
                itsEventAggregator.GetEvent<WiFiConnectionDetailsEvent>().Publish(details);
            }
            // Raised on connect, disconnect or an SSID change. Roaming between APs of the same
            // SSID does not raise it.
            if (wasConnected != ItsConnectedToWiFiFlag || previousSsid != ItsSsid)
            {
                itsEventAggregator.GetEvent<WiFiConnectionChangedEvent>().Publish(ItsConnectedToWiFiFlag);
            }
        }

        /// <summary>
        /// Signal quality in percent from the RSSI: -100 dBm or less is 0, -50 dBm or more is 100
        /// </summary>
        public static int GetSignalQuality(int rssi)
        {
            // -75 dBm gives 50, -60 gives 80, and -30 is capped at 100.
            return Math.Max(0, Math.Min(MAX_SIGNAL_QUALITY, 2 * (rssi + 100)));
        }

        /// <summary>
        /// The band of a Wi-Fi channel: channels 1 to 14 are 2.4 GHz, the higher ones 5 GHz
        /// </summary>
        public static string GetBand(uint channel)
        {
            // Channel 0 means unknown and gives null, which matches the 0 used for a missing
            // channel above. For example, 6 is 2.4 GHz and 36 is 5 GHz.
            return channel == 0 ? null : channel <= 14 ? "2.4 GHz" : "5 GHz";
        }
        #endregion
    }
}
