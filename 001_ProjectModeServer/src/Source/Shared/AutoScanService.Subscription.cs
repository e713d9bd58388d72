using System;
using System.ComponentModel.Composition;
using System.Timers;
using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Shared.Interfaces;

namespace RalnoVan.DraneTo.Shared
{
    partial class AutoScanService
    {
        #region Constructor
        [ImportingConstructor]
        public AutoScanService(IEventAggregator eventAggregator, IUserAppSettingsService userAppSettingsService, IWiFiAuditService wiFiAuditService)
        {
            itsEventAggregator = eventAggregator;
            itsUserAppSettingsService = userAppSettingsService;
            itsWiFiAuditService = wiFiAuditService;
        }
        #endregion

        #region Properties
        /// <summary>
        /// True if the signed-in team has a current subscription
        /// </summary>
        public bool ItsIsSignifiSubscriberFlag
        {
            get { return ItsIsWelteniaSubscriberFlag; }
            set { ItsIsWelteniaSubscriberFlag = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Starts counting the time to the next automatic audit
        /// </summary>
        public void Subscribe()
        {
            Unsubscribe();
            itsSecondsTimer = new Timer(1000);
            itsSecondsTimer.Elapsed += OnSecondElapsed;
            itsSecondsTimer.Start();
        }

        /// <summary>
        /// Stops the automatic audits
        /// </summary>
        public void Unsubscribe()
        {
            itsSecondsTimer?.Dispose();
            itsSecondsTimer = null;
        }

        public void Dispose()
        {
            Unsubscribe();
        }

        private void OnSecondElapsed(object sender, ElapsedEventArgs e)
        {
            itsSecondsElapsed++;
            itsMinutesElapsed = itsSecondsElapsed / 60;
        }
        #endregion
    }
}
