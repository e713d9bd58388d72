namespace RalnoVan.WiFi.Core.Interfaces
{
    /// <summary>
    /// Tells the link rate of the Wi-Fi connection
    /// </summary>
    public interface IWiFiLinkSpeedProvider
    {
        /// <summary>
        /// Transmit rate in Mbps, null when not connected
        /// </summary>
        double? GetTransmitRate();
    }
}
