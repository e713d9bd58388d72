using RalnoVan.WiFi.Core.Models;

namespace RalnoVan.WiFi.Core.Interfaces
{
    /// <summary>
    /// An access point seen by a Wi-Fi scan
    /// </summary>
    public interface IBssidDetails
    {
        string ItsSsid { get; }

        /// <summary>
        /// MacAddress counts two addresses as equal when their ulong values are equal.
        /// </summary>
        IMacAddress ItsBssid { get; }

        int ItsRssi { get; }

        uint ItsChannel { get; }

        SecurityInfo ItsSecurityInfo { get; }
    }
}
