using RalnoVan.Infrastructure.Events;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Called to collapse or exapnd front end window based on parameter values
    /// </summary>
    public class WindowStateRequestEvent : BaseEvent<bool>
    {
    }
}
