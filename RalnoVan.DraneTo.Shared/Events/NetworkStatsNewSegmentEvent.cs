using RalnoVan.DraneTo.Shared.Models;
using RalnoVan.Infrastructure.Events;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Published with the network usage of each completed segment (a bar of the usage charts)
    /// </summary>
    public class NetworkStatsNewSegmentEvent : BaseEvent<InterfaceStats>
    {
    }
}
