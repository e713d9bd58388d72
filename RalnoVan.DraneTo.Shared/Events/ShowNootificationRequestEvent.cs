using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Shared.Models;

namespace RalnoVan.DraneTo.Shared.Events
{
    /// <summary>
    /// Called to create toast notification based on the toast notification details values
    /// </summary>
    public class ShowNotificationRequestEvent : BaseEvent<ToastNotification>
    {
    }
}
