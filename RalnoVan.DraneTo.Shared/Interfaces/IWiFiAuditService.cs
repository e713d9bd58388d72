using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using RalnoVan.DraneTo.Cloud.Models;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Models;
using RalnoVan.WiFi.Core.Interfaces;

namespace RalnoVan.DraneTo.Shared.Interfaces
{
    /// <summary>
    /// Runs the Wi-Fi audit of a room or site
    /// </summary>
    public interface IWiFiAuditService
    {
        #region Site
        long? ItsSiteId { get; }

        /// <summary>
        /// Null while no site type is known.
        /// </summary>
        SiteType? ItsSiteType { get; }

        UserAppSettingSiteInfo ItsConnectedSite { get; }

        /// <summary>
        /// Its ItsActivityLevels are the keys that IRequiredBandwidthProvider takes.
        /// </summary>
        UserNetworkActivities ItsUserNetworkActivities { get; }

        List<Room> ItsSiteRooms { get; }

        string ItsConnectedSsid { get; }

        IMacAddress ItsGatewayMacAddress { get; }

        IMacAddress ItsConnectedBssidMacAddress { get; }

        bool ItsConnectedToWiFiFlag { get; }

        /// <summary>
        /// Finds the connected site in the site maps and the cloud's sites, and announces it
        /// </summary>
        void RescanSiteForCloudMatch();

        /// <summary>
        /// After a reset, SiteTypeUpdatedEvent carries null as the site type.
        /// </summary>
        void ResetCurrentSite();

        Task<RemoveHomeSiteResponseStatus> RemoveHomeSiteAsync();
        #endregion

        #region Rooms and sessions
        bool IsValidNameForNewRoom(string roomName);

        Room CreateRoom(string roomName);

        void RemoveAllSnapshotsOfRoom(Room room);

        void StartNewSession();

        void FinalizeAuditSession();
        #endregion

        #region Checks
        string ItsGatewayIpAddress { get; }

        string ItsLocalIpAddress { get; }

        string ItsPublicIpAddress { get; }

        SiteStatus ItsGatewayStatus { get; }

        ObservableCollection<SiteStatus> ItsSiteStatusCollection { get; }

        /// <summary>
        /// Signal quality in percent. GetDbmValueFromPercentageValue turns it into dBm.
        /// </summary>
        int? ItsSignalQuality { get; }

        /// <summary>
        /// In dBm, the same unit that TestThresholds.ItsMinimumSignal uses.
        /// </summary>
        int? ItsConnectedNetworkRssi { get; }

        double ItsUploadSpeed { get; }

        double ItsDownloadSpeed { get; }

        /// <summary>
        /// Settable from outside, unlike the other check results.
        /// </summary>
        bool ItsIsLocalTestFlag { get; set; }

        string ItsSiteVisitUrl { get; }

        bool ItsIsWelteniaSubscriberFlag { get; set; }

        /// <summary>
        /// Runs the checks in the order of NetworkCheckActivity, calling show as each starts and update as each ends
        /// </summary>
        Task<SignifiScanData> TakeSnapshot(Room room, AuditServiceCallback show, AuditServiceCallback update, CancellationToken cancellationToken);

        /// <summary>
        /// Sends the scan data to the cloud, which answers with the issues it found
        /// </summary>
        Task<SnapshotResponse> SendSnapshotToSignifi(SignifiScanData scanData);
        #endregion
    }
}
