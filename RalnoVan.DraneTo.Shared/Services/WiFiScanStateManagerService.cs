using RalnoVan.Infrastructure.Events;
using RalnoVan.WiFi.Core.Interfaces;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.DraneTo.Shared.Interfaces;
using RalnoVan.WiFi.Core;
using System.ComponentModel.Composition;
using RalnoVan.DraneTo.Shared.Enums;
using System.Timers;

namespace RalnoVan.DraneTo.Shared.Services
{
    /// <summary>
    /// Exported under the interface, so MEF supplies it only to imports of
    /// IWiFiScanStateManagerService, not to imports of the concrete class.
    /// </summary>
    [Export(typeof(IWiFiScanStateManagerService))]
    public class WiFiScanStateManagerService : IWiFiScanStateManagerService
    {
        #region Member Variables

        #region Constants
        /// <summary>
        /// A whole number of days, not hours.
        /// </summary>
        private const int NUMBER_OF_DAYS_SINCE_LAST_AUDIT = 3;
        #endregion

        /// <summary>
        /// ScannerService
        /// </summary>
        private readonly IScannerService itsScannerService = null;

        /// <summary>
        /// EventAggregator
        /// </summary>
        private readonly IEventAggregator itsEventAggregator = null;

        /// <summary>
        /// Monitor
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// SubscriptionToken
        /// </summary>
        private SubscriptionToken itsWiFiScanCompletedToken;

        /// <summary>
        /// WiFi cards being scanned currently
        /// </summary>
        private int itsBusyCards = 0;

        /// <summary>
        /// True while a scan is running
        /// </summary>
        private bool itsScanRunningFlag;

        public bool ItsScanRunningFlag { get; set; }
        #endregion
    }
}
