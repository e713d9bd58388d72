using RalnoVan.WiFi.Core.Interfaces;

namespace RalnoVan.Networking.Interfaces
{
    /// <summary>
    /// Tells what is known of the connected LAN
    /// </summary>
    public interface ILanInfoService
    {
        /// <summary>
        /// The router's address as the system reports it, or null
        /// </summary>
        string GetGatewayIpAddress();

        /// <summary>
        /// The router's hardware address, or null
        /// </summary>
        IMacAddress GetGatewayMacAddress();
    }
}
