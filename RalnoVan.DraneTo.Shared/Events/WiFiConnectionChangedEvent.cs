using RalnoVan.Infrastructure.Events;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Published with the new state when this machine connects to or disconnects from a Wi-Fi network, or changes network
    /// </summary>
    public class WiFiConnectionChangedEvent : BaseEvent<bool>
    {
    }
}
