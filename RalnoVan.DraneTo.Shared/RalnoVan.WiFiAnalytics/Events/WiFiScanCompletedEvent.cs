using RalnoVan.Infrastructure.Events;

namespace RalnoVan.WiFiAnalytics.Events
{
    /// <summary>
    /// Published when a Wi-Fi scan has filled the Wi-Fi collections
    /// </summary>
    public class WiFiScanCompletedEvent : BaseEvent<System.EventArgs>
    {
    }
}
