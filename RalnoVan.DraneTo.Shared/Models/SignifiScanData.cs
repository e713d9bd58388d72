using RalnoVan.DraneTo.Cloud.Models;

namespace RalnoVan.DraneTo.Shared.Models
{
    /// <summary>
    /// The data of one snapshot of a room, as sent to the Signifi cloud
    /// </summary>
    public class SignifiScanData
    {
        /// <summary>
        /// The room the snapshot was taken in.
        /// </summary>
        public Room ItsRoom { get; set; }

        public AuditResult ItsAuditResult { get; set; }

        public RoomSnapshot ItsSnapshot { get; set; }

        /// <summary>
        /// RSSI of the connected access point in dBm
        /// </summary>
        public int? ItsRssi { get; set; }

        /// <summary>
        /// The team's thresholds the snapshot is judged by
        /// </summary>
        public TestThresholds ItsTestThresholds { get; set; }
    }
}
