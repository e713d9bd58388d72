namespace RalnoVan.WiFi.Core.Enums
{
    /// <summary>
    /// Whether the Wi-Fi adapter is connected
    /// </summary>
    public enum WiFiConnectionState
    {
    }
}
