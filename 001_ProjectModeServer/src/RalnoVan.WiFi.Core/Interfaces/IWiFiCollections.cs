namespace RalnoVan.WiFi.Core.Interfaces
{
    /// <summary>
    /// The access points found by the Wi-Fi scans
    /// </summary>
    public interface IWiFiCollections
    {
    }
}
