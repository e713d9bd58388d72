using RalnoVan.Infrastructure.Events;

namespace RalnoVan.WiFiAnalytics.Core.Events
{
    /// <summary>
    /// Published with the new RSSI when the quality of the Wi-Fi connection changes, so that it is scanned again
    /// </summary>
    public class WiFiConnectionQualityChangedEvent : BaseEvent<int>
    {
    }
}
