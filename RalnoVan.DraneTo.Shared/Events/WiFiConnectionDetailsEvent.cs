using RalnoVan.DraneTo.Shared.Models;
using RalnoVan.Infrastructure.Events;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Published when the details of the Wi-Fi connection change
    /// </summary>
    public class WiFiConnectionDetailsEvent : BaseEvent<WiFiConnectionDetails>
    {
    }
}
