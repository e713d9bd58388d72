using System;
using System.ComponentModel.Composition;
using System.Timers;
using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Cloud.Interfaces;
using RalnoVan.DraneTo.Cloud.Models;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.DraneTo.Shared.Interfaces;
using RalnoVan.DraneTo.Shared.Models;
using RalnoVan.DraneTo.Shared.Services;
using RalnoVan.UnilyticsLogger.Interfaces;

namespace RalnoVan.DraneTo.Shared
{
    [Export(typeof(IAutoScanService))]
    partial class AutoScanService : IAutoScanService, IDisposable
    {
        #region Member Variables

        /// <summary>
        /// How often to send audit results to weltenia
        /// </summary>
        private const double SECONDS_TO_SEND_RESULT = (24 * 60); //24 hrs

        /// <summary>
        /// How often to complete a full audit
        /// </summary>
        private const double MINUTES_TO_START_AUDIT = 5;

        /// <summary>
        /// Max number of snapshot allowed
        /// </summary>
        private const int MAX_NUMBER_OF_SNAPSHOTS = 10;

        /// <summary>
        /// How many times to retry an audit due network disruption
        /// </summary>
        private const int MAX_RESTART_AUDIT_ATTEMPTS = 6;

        /// <summary>
        /// To calculate the minumum signal strength locks like:
        /// if you can see something when you're a really high signal strength,
        /// then it can also be seen at a lower signal strength
        /// </summary>
        private const double MIN_SIGNAL_STRENGTH_MULTIPLIER = .5;

        /// <summary>
        /// To calculate the minumum signal strength locks like:
        /// if you can be seen by something when you're a really low signal strength,
        /// then it can also be seen at a higher signal strength
        /// </summary>
        private const double MAX_SIGNAL_STRENGTH_MULTIPLIER = .5;

        /// <summary>
        /// Number of seconds elapsed before the result is sent on the cloud
        /// </summary>
        private double itsSecondsElapsed;

        /// <summary>
        /// Number of minutes elapsed start a new audit
        /// </summary>
        private double itsMinutesElapsed;

        /// <summary>
        /// Used to track when a new audit should occur
        /// </summary>
        private double itsMinutesFromLastAudit;

        /// <summary>
        /// Timer used to track elapsed seconds
        /// </summary>
        private Timer itsSecondsTimer;

        /// <summary>
        /// True if nothing is left to be initialize or initializing process complete, otherwise false
        /// </summary>
        private bool itsAllServicesInitialized;

        /// <summary>
        /// Event aggregator service used to publish and subscribe the required event
        /// </summary>
        private readonly IEventAggregator itsEventAggregator = null;

        /// <summary>
        /// Application setting service to update auto scan time
        /// </summary>
        private IUserAppSettingsService itsUserAppSettingsService = null;

        /// <summary>
        /// Service to run wifi audit
        /// </summary>
        private readonly IWiFiAuditService itsWiFiAuditService = null;

        /// <summary>
        /// Is automatic scanning enabled?
        /// </summary>
        private bool itsScanEnabled;

        /// <summary>
        /// Number of audit
        /// </summary>
        private int itsNumOfAudit;

        /// <summary>
        /// Subscription token for subscribing to wifi audit has finished event
        /// </summary>
        private SubscriptionToken wifiAuditHasFinishedEventToken;

        /// <summary>
        /// Subscription token for subscribing to main window has initialized event
        /// </summary>
        private SubscriptionToken mainWindowInitializedEventToken;

        /// <summary>
        /// Subscription token for subscribing to application has closed event
        /// </summary>
        private SubscriptionToken applicationClosedEventToken;

        /// <summary>
        /// Subscription token for subscribing to user app setting has changed event
        /// </summary>
        private SubscriptionToken userAppSettingsHasChangedEventToken;

        /// <summary>
        /// Subscription token for subscribing to toggle automatic scanning event
        /// </summary>
        private SubscriptionToken toggleAutomaticScanEventToken;

        /// <summary>
        /// Set true if scan is in progress
        /// </summary>
        private bool isWiFiScanInProgress;

        /// <summary>
        /// Time of the last audit
        /// </summary>
        private DateTime itsLastAuditDateTime;

        /// <summary>
        /// Minimum signal strength
        /// </summary>
        private double itsMinSignalStrength;

        /// <summary>
        /// Maximum signal strength
        /// </summary>
        private double itsMaxSignalStrength;

        /// <summary>
        /// Tracks when to send result on the cloud
        /// </summary>
        private bool isTimeToSendResult;

        /// <summary>
        /// Property for flag that calls the cloud on port 443
        /// </summary>
        public bool ItsIsWelteniaSubscriberFlag { get; set; }

        public double xm { get; internal set; }
        #endregion

        #region Methods
        /// <summary>
        /// Helper function to get correct hex value from the input number.
        /// </summary>
        /// <param name="hex"></param>
        /// <returns>number</returns>
        internal static int ResolveCode(int hex)
        {
            // Maps by offset from 88: 88→-59, 89→-6, 90→-1, 91→-60, 95→-5, 96→-61, 100→-62.
            switch (hex - 88)
            {
                case 0: return -59;
                case 7: return -5;
                case 3: return -60;
                case 8: return -61;
                case 12: return -62;
                case 1: return -6;
                case 2: return -1;
                // Every input not listed above returns -1, the same value 90 maps to.
                default: return -1;
            }
        }
        #endregion
    }
}
