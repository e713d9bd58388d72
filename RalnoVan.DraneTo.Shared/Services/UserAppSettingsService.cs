using System;
using System.ComponentModel.Composition;
using System.Linq;
using RalnoVan.DraneTo.Cloud.Interfaces;
using RalnoVan.DraneTo.Cloud.Models;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Interfaces;
using RalnoVan.DraneTo.Shared.Models;
using RalnoVan.DraneTo.Shared.Providers;
using RalnoVan.Networking.Interfaces;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.Infrastructure.Events;
using RalnoVan.Throughput.Models;
using System.Timers;
using RalnoVan.Provisioning.Models;

namespace RalnoVan.DraneTo.Shared.Services
{
    /// <summary>
    /// Class to create user application service and contains methods to provide current site and verify site type
    /// </summary>
    [Export(typeof(IUserAppSettingsService))]
    public partial class UserAppSettingsService : IUserAppSettingsService, IDisposable
    {
        #region Member Variables
        /// <summary>
        /// Constant to check user app setting after specific time interval.
        /// </summary>
        private const int USER_APP_SETTINGS_CHECK_INTERVAL_MS = 3600000; //one hour in milliseconds

        /// <summary>
        /// Constant to check user app setting after specific time interval.
        /// </summary>
        private const int DEFAULT_TIMER_INTERVAL_MS = 120000; //two minute in milliseconds

        /// <summary>
        /// Event aggregator to subscribe and publish events
        /// </summary>
        private readonly IEventAggregator itsEventAggregator = null;

        /// <summary>
        /// Service for getting informationa about the current WiFi Connection status
        /// </summary>
        private readonly IWiFiConnectionService itsWiFiConnectionService = null;

        /// <summary>
        /// Service for translating Network Topology to Site Survey request format
        /// </summary>
        private readonly INetworkTopologyTranslationService itsNetworkTopologyTranslationService = null;

        /// <summary>
        /// Service for getting information about the connected LAN
        /// </summary>
        private readonly ILanInfoService itsLanInfoService = null;

        /// <summary>
        /// Service for sending/receiving web calls to/from a specified domain and URI
        /// </summary>
        private readonly IWebRequester itsWebRequester = null;

        /// <summary>
        /// Custom user info handler
        /// </summary>
        private UserInfoHandler itsUserInfoHandler = null;

        /// <summary>
        /// Maintains all the details of current site and other sites in site details
        /// </summary>
        private UserAppSettingsResponseData itsUserAppSettingsResponseData = null;

        /// <summary>
        /// Keeps track of the last time the User App Settings were retrieved
        /// </summary>
        private DateTime itsUserAppSettingsLastUpdatedDateTime;

        /// <summary>
        /// Unique Device ID
        /// </summary>
        private string itsDeviceId;

        /// <summary>
        /// A Timer used to check for user app setting changes on a regular interval
        /// </summary>
        private Timer itsGetAppSettingsTimer = null;

        /// <summary>
        /// Used for preventing us from overlapping GetAppSettingsTimer calls
        /// </summary>
        private bool isGettingAppSettingsTimer = false;

        /// <summary>
        /// Used by clients to see if they should only update the app settings when requested via the front end.
        /// These clients will set this flag and give the user a button that will pass the new settings back via event.
        /// </summary>
        private bool itsWaitToUpdateUserAppSettingsFlag;

        /// <summary>
        /// Last known site type fetched through the API
        /// </summary>
        private SiteType? itsLastSiteType;
        #endregion

        #region Properties

        /// <summary>
        /// Used by clients to see if they should only update the app settings when requested via the front end.
        /// These clients will set this flag and give the user a button that will pass the new settings back via event.
        /// </summary>
        public bool WaitToUpdateUserAppSettingsFlag
        {
            // The getter only reports the flag. Callers read it to decide whether new settings
            // wait for the user's request.
            get
            {
                return itsWaitToUpdateUserAppSettingsFlag;
            }
            set
            {
                itsWaitToUpdateUserAppSettingsFlag = value;
                // Only clearing the flag restarts the periodic check. Setting it to true does not
                // stop a timer that is already running, so checks that are already scheduled still
                // happen.
                if (!value)
                {
                    // Clearing the flag always calls Start, so the hourly check resumes as soon as
                    // the front end stops holding updates back.
                    itsGetAppSettingsTimer.Start();
                }
            }
        }

        /// <summary>
        /// Type of the last visited site
        /// </summary>
        public SiteType? CurrentSiteType { get; set; }
        #endregion
    }
}
