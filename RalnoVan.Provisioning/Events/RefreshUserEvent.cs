using RalnoVan.Infrastructure.Events;
using RalnoVan.Provisioning.Models;

namespace RalnoVan.Provisioning.Events
{
    /// <summary>
    /// Published when the user was read again from a new token
    /// </summary>
    public class RefreshUserEvent : BaseEvent<User>
    {
    }
}
