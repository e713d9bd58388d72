using System;
using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Cloud.Models;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Models;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Published when the user asks for a scan from the live-statistics screen (Run scan)
    /// </summary>
    public class ScanRequestEvent : BaseEvent<EventArgs>
    {
    }

    /// <summary>
    /// Published with the kind of scan to take a snapshot of the selected room (e.g. the failed-audit banner's Try again)
    /// </summary>
    public class StartWiFiScanEvent : BaseEvent<ScanType>
    {
    }

    /// <summary>
    /// Published when the audit leaves its scanning page, so that the timer that would close that page stops
    /// </summary>
    public class StopScanViewAutoClosingTimerEvent : BaseEvent<EventArgs>
    {
    }

    /// <summary>
    /// Published when a snapshot stopped with an error
    /// </summary>
    public class SnapshotFailedEvent : BaseEvent<EventArgs>
    {
    }

    /// <summary>
    /// Published when a snapshot is complete, with its room and kind of scan, for the usage log
    /// </summary>
    public class LogSnapshotEvent : BaseEvent<LogSnapshotArgs>
    {
    }

    /// <summary>
    /// Published with the last audit's result once it is stored
    /// </summary>
    public class LastAuditMetricsChangedEvent : BaseEvent<AuditResult>
    {
    }

    /// <summary>
    /// Published with the bandwidth the chosen network activities need
    /// </summary>
    public class UpdatedMinBandwidthEvent : BaseEvent<Bandwidth>
    {
    }

    /// <summary>
    /// The snapshot that <see cref="LogSnapshotEvent"/> reports
    /// </summary>
    public class LogSnapshotArgs : EventArgs
    {
        /// <summary>
        /// Both values are stored exactly as given, with no null check on either.
        /// </summary>
        public LogSnapshotArgs(Room room, string scanType)
        {
            ItsRoom = room;
            // Kept as text rather than as a ScanType, so the log entry carries the name as the
            // publisher passed it.
            ItsScanType = scanType;
        }

        /// <summary>
        /// The room the snapshot was taken in
        /// </summary>
        public Room ItsRoom { get; }

        /// <summary>
        /// The kind of scan, as the name of a <see cref="ScanType"/>
        /// </summary>
        public string ItsScanType { get; }
    }
}
