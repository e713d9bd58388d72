/*
 * Collects the outcome of one network audit of a room as plain settable properties: the gateway
 * test and its addresses, the site statuses, signal strength, available versus required bandwidth,
 * and when the audit ran.
 */
namespace RalnoVan.DraneTo.Shared.Models {
    using RalnoVan.Networking.Models;
    using RalnoVan.DraneTo.Cloud.Models;
    using System;
    using System.Collections.Generic;

    public class AuditResult
    {
        #region Auto-Generated Properties

        public long? ItsSiteId { get; set; }

        public string ItsRoomName { get; set; }

        public bool ItsGatewayTestSuccessFlag { get; set; }

        public string ItsGatewayIpAddress { get; set; }

        public string ItsLocalIpAddress { get; set; }

        public string ItsPublicIpAddress { get; set; }

        /// <summary>
        /// This list has no initializer, so it stays null until it is assigned.
        /// </summary>
        public List<SiteStatus> ItsSiteStatuses { get; set; }

        public int? ItsSignalStrength { get; set; }

        public Bandwidth ItsAvailableBandwidth { get; set; }

        public Bandwidth ItsRequiredBandwidth { get; set; }

        public DateTime ItsAuditDateTime { get; set; }

        #endregion Auto-Generated Properties
    }
}
