/*
 * Starts a Wi-Fi scan by publishing StartWiFiScanEvent with ScanType.Automatic. Subscribe starts a
 * one-second System.Timers timer whose Tick counts seconds and publishes every
 * MINUTES_TO_START_AUDIT minutes, but only while scanning is enabled and the user is a subscriber.
 * Unsubscribe stops the timer and zeroes the counters. The constructor ties Unsubscribe to
 * ApplicationShuttingDownEvent, and Dispose removes that subscription.
 */
using System;
using System.ComponentModel.Composition;
using System.Timers;
using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Events;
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
            // The token is kept so Dispose can remove exactly this handler.
            applicationClosedEventToken = itsEventAggregator.GetEvent<ApplicationShuttingDownEvent>().Subscribe(_ => Unsubscribe());
        }
        #endregion

        #region Properties
        /// <summary>
        /// True if the signed-in team has a current Signifi subscription
        /// </summary>
        public bool ItsIsSignifiSubscriberFlag
        {
            // Reads and writes the audit service's flag, so a value set here is the one that audit
            // service reports too.
            get { return itsWiFiAuditService.ItsIsWelteniaSubscriberFlag; }
            set { itsWiFiAuditService.ItsIsWelteniaSubscriberFlag = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Starts the automatic audits: one every MINUTES_TO_START_AUDIT minutes
        /// </summary>
        public void Subscribe()
        {
            // Calling Subscribe again disposes the earlier timer first and restarts counting from
            // zero, so only one timer ever drives Tick.
            Unsubscribe();
            itsScanEnabled = true;
            itsSecondsTimer = new Timer(1000);
            itsSecondsTimer.Elapsed += (sender, args) => Tick();
            itsSecondsTimer.Start();
        }

        /// <summary>
        /// Stops the automatic audits
        /// </summary>
        public void Unsubscribe()
        {
            itsScanEnabled = false;
            itsSecondsTimer?.Dispose();
            itsSecondsTimer = null;
            // Zeroing both counters means the next Subscribe waits a full interval before its
            // first automatic scan.
            itsSecondsElapsed = itsMinutesFromLastAudit = 0;
        }

        public void Dispose()
        {
            Unsubscribe();
            itsEventAggregator.GetEvent<ApplicationShuttingDownEvent>().Unsubscribe(applicationClosedEventToken);
        }

        /// <summary>
        /// One second has passed: starts an audit when it is time and the user is a subscriber
        /// </summary>
        internal void Tick()
        {
            // Tick counts its calls, not wall time, so the minutes are derived from the number of
            // one-second ticks.
            itsSecondsElapsed++;
            itsMinutesElapsed = itsSecondsElapsed / 60;
            if (itsMinutesElapsed - itsMinutesFromLastAudit < MINUTES_TO_START_AUDIT)
            {
                return;
            }
            // The mark moves on whenever the interval is due, even when no scan is published, so
            // the next scan is measured from this point.
            itsMinutesFromLastAudit = itsMinutesElapsed;
            if (itsScanEnabled && ItsIsSignifiSubscriberFlag)
            {
                itsEventAggregator.GetEvent<StartWiFiScanEvent>().Publish(ScanType.Automatic);
            }
        }
        #endregion
    }
}
