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
        private bool itsMissingAdaptersReported;

        public bool ItsInitializedFlag { get; private set; }
        public ScannerTypes ItsScannerType { get; }
    }
}
