using System;
using System.ComponentModel.Composition;
using RalnoVan.Infrastructure.Events;
using RalnoVan.WiFiAnalytics.Events;

namespace RalnoVan.WiFiAnalytics.Services
{
    /// <summary>
    /// Announces the results of the Wi-Fi scans to the services that analyse them
    /// </summary>
    [Export]
    public class WiFiAnalyticsService
    {
        private readonly IEventAggregator itsEventAggregator;

        [ImportingConstructor]
        public WiFiAnalyticsService(IEventAggregator eventAggregator)
        {
            itsEventAggregator = eventAggregator;
        }

        /// <summary>
        /// The event carries no data, so listeners read IWiFiCollections themselves; call this
        /// after it is updated.
        /// </summary>
        public void ScanCompleted()
        {
            itsEventAggregator.GetEvent<WiFiScanCompletedEvent>().Publish(EventArgs.Empty);
        }
    }
}
