/*
 * Scans Wi-Fi networks through CoreWLAN on the selected interface, hands the results and the
 * currently connected network to the shared Wi-Fi collections, and then tells the analytics
 * service that a scan completed. The first ScanAllChannels call sets up location-permission
 * reporting. It also subscribes to connection-quality change events, so each such event triggers
 * another full scan. After every scan, the quality provider is started on the interface just
 * selected. Dispose removes the subscription and releases the location manager and the quality
 * provider.
 */
using CoreLocation;
using CoreWlan;
using RalnoVan.Infrastructure.Enums;
using RalnoVan.Infrastructure.Events;
using RalnoVan.WiFi.Core.Enums;
using RalnoVan.WiFi.Core.Interfaces;
using RalnoVan.WiFi.Core.Models;
using RalnoVan.WiFiAnalytics.Services;
using RalnoVan.WiFiScanner.Mac.Events;
using RalnoVan.WiFiScanner.Mac.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using RalnoVan.WiFiAnalytics.Core.Events;
using RalnoVan.WiFiScanner.Mac.Models;
using System.ComponentModel.Composition;

namespace RalnoVan.WiFiScanner.Mac.CoreWlan
{
    [Export(typeof(IScannerService))]
    [ExportMetadata("PlatformEnvironment", PlatformEnvironmentType.Unix)]
    public class CoreWlanScanner : IScannerService, IDisposable
    {
        [Import]
        private WiFiAnalyticsService itsWiFiAnalyticsService;

        [Import]
        private NetworkAdaptersProvider itsNetworkAdaptersProvider;

        private readonly IEventAggregator itsEventAggregator;
        private WiFiConnectionQualityChangeProvider itsWiFiQualityChangesProvider;
        private CWInterface itsSelectedCWInterface;
        private IWiFiCollections itsWiFiCollections;
        private DataSourceInfo itsDataSourceInfo;
        private bool disposed;
        private CWWiFiClient itsCWWiFiClientMonitor;
        private CLAuthorizationStatus itsLocationStatus;
        private CLLocationManager itsLocationManager;
        /// <summary>
        /// Set the first time no adapter is found and never cleared, so the missing-adapter message
        /// is written once per scanner instance.
        /// </summary>
        private bool itsMissingAdaptersReported;
        private SubscriptionToken itsQualityChangedToken;

        public bool ItsInitializedFlag { get; private set; }
        public ScannerTypes ItsScannerType { get; }

        /// <summary>
        /// Held for the whole of ScanAllChannels, so the one-time setup and scans started by
        /// callers or by quality events don't run at the same time on different threads.
        /// </summary>
        private readonly object itsScanLock = new object();

        [ImportingConstructor]
        public CoreWlanScanner(IEventAggregator eventAggregator, IWiFiCollections wiFiCollections, WiFiConnectionQualityChangeProvider wiFiQualityChangesProvider)
        {
            itsEventAggregator = eventAggregator;
            itsWiFiCollections = wiFiCollections;
            itsWiFiQualityChangesProvider = wiFiQualityChangesProvider;
            ItsScannerType = ScannerTypes.CoreWlan;
        }

        /// <summary>
        /// Scans all channels now; the first call also starts watching the location authorization
        /// and rescans whenever the connection quality changes
        /// </summary>
        public void ScanAllChannels()
        {
            lock (itsScanLock)
            {
                // The flag is raised before the setup work and inside the lock, so only the first
                // caller performs this setup.
                if (!ItsInitializedFlag)
                {
                    ItsInitializedFlag = true;
                    itsCWWiFiClientMonitor = CWWiFiClient.SharedWiFiClient;
                    itsLocationManager = new CLLocationManager();
                    itsLocationManager.AuthorizationChanged += (sender, e) => PublishLocationStatus(e.Status);
                    // Publishes the status as it stands now; later changes arrive through the
                    // AuthorizationChanged handler above.
                    PublishLocationStatus(CLLocationManager.Status);
                    // Each quality-changed event re-enters ScanAllChannels, which then skips this
                    // setup and only scans and restarts the quality provider.
                    itsQualityChangedToken = itsEventAggregator.GetEvent<WiFiConnectionQualityChangedEvent>().Subscribe(_ => ScanAllChannels());
                }
                Scan();
                // Started after every scan with the interface Scan just chose, which is null when
                // no adapter was found.
                itsWiFiQualityChangesProvider.Start(itsSelectedCWInterface);
            }
        }

        private void Scan()
        {
            // The provider also publishes SelectedAdapterEvent when the chosen interface's name
            // differs from the one seen on its previous call.
            itsSelectedCWInterface = itsNetworkAdaptersProvider.GetSelectedInterface();
            if (itsSelectedCWInterface == null)
            {
                if (!itsMissingAdaptersReported)
                {
                    System.Diagnostics.Debug.WriteLine("CoreWlanScanner: no Wi-Fi adapter found");
                    itsMissingAdaptersReported = true;
                }
                // Without an adapter the collections still receive an update: an empty list and no
                // connected network.
                itsWiFiCollections.Update(new IBssidDetails[0], null);
            }
            else
            {
                itsDataSourceInfo = new DataSourceInfo { ItsAdapterInfo = new ScanAdapterInfo { ItsInterfaceName = itsSelectedCWInterface.InterfaceName } };
                var bssids = new List<IBssidDetails>();
                // A null name asks CoreWLAN for networks of every name rather than for one SSID.
                foreach (CWNetwork network in itsSelectedCWInterface.ScanForNetworksWithName(null))
                {
                    // Takes the first CWSecurity value the network supports, in the order
                    // Enum.GetValues returns them (by numeric value), or Unknown if none matches.
                    // A network supporting two modes therefore gets the lower-valued one.
                    CWSecurity security = Enum.GetValues<CWSecurity>().FirstOrDefault(network.SupportsSecurity, CWSecurity.Unknown);
                    bssids.Add(CreateBssidDetails(network.Ssid, network.Bssid, network.RssiValue, network.WlanChannel, security));
                }
                // The connected network is read from the interface itself and is null when the
                // interface reports no BSSID.
                IBssidDetails connected = itsSelectedCWInterface.Bssid == null ? null : CreateBssidDetails(itsSelectedCWInterface.Ssid,
                    itsSelectedCWInterface.Bssid, itsSelectedCWInterface.RssiValue, itsSelectedCWInterface.WlanChannel, itsSelectedCWInterface.Security);
                itsWiFiCollections.Update(bssids, connected);
            }
            itsWiFiAnalyticsService.ScanCompleted();
        }

        /// <summary>
        /// Builds one collection entry: the RSSI is narrowed from nint to int, and a missing
        /// channel becomes channel number 0.
        /// </summary>
        private static IBssidDetails CreateBssidDetails(string ssid, string bssid, nint rssi, CWChannel channel, CWSecurity security)
        {
            return new BssidDetails
            {
                ItsSsid = ssid,
                ItsBssid = new MacAddress(bssid),
                ItsRssi = (int)rssi,
                ItsChannel = (uint)(channel?.ChannelNumber ?? 0),
                ItsSecurityInfo = new SecurityInfo { ItsSecurityString = GetSecurityString(security) }
            };
        }

        /// <summary>
        /// The name of a security mode as macOS shows it, e.g. "WPA2 Personal"
        /// </summary>
        public static string GetSecurityString(CWSecurity security)
        {
            switch (security)
            {
                case CWSecurity.None: return "None";
                case CWSecurity.Wep: return "WEP";
                case CWSecurity.WpaPersonal: return "WPA Personal";
                case CWSecurity.Wpa2Personal: return "WPA2 Personal";
                case CWSecurity.Wpa3Personal: return "WPA3 Personal";
                case CWSecurity.WpaEnterprise: return "WPA Enterprise";
                case CWSecurity.Wpa2Enterprise: return "WPA2 Enterprise";
                case CWSecurity.Wpa3Enterprise: return "WPA3 Enterprise";
                default: return "Unknown";
            }
        }

        private void PublishLocationStatus(CLAuthorizationStatus status)
        {
            // Keeps the latest status and broadcasts it; this runs both for the initial status and
            // from AuthorizationChanged.
            itsLocationStatus = status;
            itsEventAggregator.GetEvent<LocationPermissionAuthorizationChangedEvent>().Publish(status);
        }

        public void Dispose()
        {
            // Repeated calls return here, so the unsubscribe and the disposals below happen only
            // once.
            if (disposed)
            {
                return;
            }
            disposed = true;
            itsEventAggregator.GetEvent<WiFiConnectionQualityChangedEvent>().Unsubscribe(itsQualityChangedToken);
            itsLocationManager?.Dispose();
            itsWiFiQualityChangesProvider.Dispose();
        }
    }
}
