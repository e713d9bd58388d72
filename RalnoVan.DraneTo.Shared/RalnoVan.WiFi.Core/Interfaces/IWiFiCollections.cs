using System.Collections.Generic;

namespace RalnoVan.WiFi.Core.Interfaces
{
    /// <summary>
    /// The access points found by the last Wi-Fi scan, and the one this machine is connected to
    /// </summary>
    public interface IWiFiCollections
    {
        IReadOnlyList<IBssidDetails> ItsBssids { get; }

        IBssidDetails ItsConnectedBssid { get; }

        /// <summary>
        /// This replaces both values together; nothing from the previous scan is kept.
        /// </summary>
        void Update(IEnumerable<IBssidDetails> bssids, IBssidDetails connectedBssid);
    }
}
