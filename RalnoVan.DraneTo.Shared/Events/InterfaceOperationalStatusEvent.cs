using RalnoVan.Infrastructure.Events;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Published with whether a network path is available
    /// </summary>
    public class InterfaceOperationalStatusEvent : BaseEvent<bool>
    {
    }
}
