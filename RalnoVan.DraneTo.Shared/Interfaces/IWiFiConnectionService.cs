using RalnoVan.WiFi.Core.Interfaces;

namespace RalnoVan.DraneTo.Shared.Interfaces
{
    /// <summary>
    /// Tells the state of the Wi-Fi connection
    /// </summary>
    public interface IWiFiConnectionService
    {
        IBssidDetails ItsConnectedBssid { get; }

        bool ItsConnectedToWiFiFlag { get; }

        string ItsSsid { get; }

        double? ItsTxRate { get; }

        /// <summary>
        /// Signal quality in percent, or null when there is no reading.
        /// </summary>
        int? ItsSignalQuality { get; }

        string ItsConnectedBand { get; }
    }
}
