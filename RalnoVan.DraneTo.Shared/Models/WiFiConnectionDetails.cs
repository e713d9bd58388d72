/*
 * Describes a Wi-Fi connection: its connection state, SSID, access point, channel, rates, signal
 * quality and BSSID details. The BSSID is fixed when the object is built, while the other readings
 * can be set at any time. HasSameValues compares two such snapshots field by field.
 */
namespace RalnoVan.DraneTo.Shared.Models {
    using RalnoVan.WiFi.Core.Interfaces;

    public class WiFiConnectionDetails
    {
        private bool itsIsConnectedFlag;
        private string itsSsid;
        private string itsAccessPointName;
        private uint itsChannel;
        private double? itsConnectedRate;
        private int? itsSignalQuality;
        private readonly IBssidDetails itsBssid;

        private bool its5GhzCapableIn24BandFlag;
        private double? itsTxRateMax;
        private double? itsRxRateMax;

        /// <summary>
        /// The bssid argument is stored as given and cannot be replaced later; if it is null,
        /// HasSameValues treats the BSSID as absent.
        /// </summary>
        public WiFiConnectionDetails(IBssidDetails bssid)
        {
            ItsBssid = bssid;
        }

        #region Auto-Generated Properties

        public bool ItsIsConnectedFlag { get; set; }

        public string ItsSsid { get; set; }

        public string ItsAccessPointName { get; set; }

        public uint ItsChannel { get; set; }

        public double? ItsConnectedRate { get; set; }

        public int? ItsSignalQuality { get; set; }

        public IBssidDetails ItsBssid { get; }

        public bool Its5GhzCapableIn24BandFlag { get; set; }

        public double? ItsTxRate { get; set; }

        public double? ItsRxRate { get; set; }

        #endregion Auto-Generated Properties

        /// <summary>
        /// True if the other details describe the same connection with the same readings
        /// </summary>
        public bool HasSameValues(WiFiConnectionDetails other)
        {
            // The other object must not be null. BSSIDs go through static Equals, so two missing
            // BSSIDs count as equal. Nullable readings match only when both are null or both hold
            // equal values. Rates are compared exactly, so 54.0 and 54.01 differ.
            // Its5GhzCapableIn24BandFlag is not part of the comparison.
            return ItsIsConnectedFlag == other.ItsIsConnectedFlag && ItsSsid == other.ItsSsid && Equals(ItsBssid?.ItsBssid, other.ItsBssid?.ItsBssid)
                && ItsChannel == other.ItsChannel && ItsSignalQuality == other.ItsSignalQuality && ItsTxRate == other.ItsTxRate
                && ItsRxRate == other.ItsRxRate && ItsConnectedRate == other.ItsConnectedRate && ItsAccessPointName == other.ItsAccessPointName;
        }
    }
}
