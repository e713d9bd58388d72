using RalnoVan.DraneTo.Shared.Models;
using RalnoVan.Infrastructure.Events;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Published with each reading of this machine's network usage
    /// </summary>
    public class NetworkStatsUpdatedEvent : BaseEvent<InterfaceStats>
    {
    }
}
